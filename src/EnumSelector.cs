public interface EnumSelector<T>
{
}
