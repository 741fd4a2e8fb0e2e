public interface DialogFactory
{
}
