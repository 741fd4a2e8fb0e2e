public interface DialogBase
{
}
