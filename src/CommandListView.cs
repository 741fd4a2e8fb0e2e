public interface CommandListView<T>
{
}
