public interface MachineSelectorBase<T>
{
}
