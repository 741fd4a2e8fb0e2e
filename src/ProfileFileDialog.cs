public interface ProfileFileDialog
{
}
