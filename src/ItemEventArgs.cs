public interface ItemEventArgs
{
}
