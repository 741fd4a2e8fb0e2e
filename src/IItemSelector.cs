public interface IItemSelector<T>
{
}
