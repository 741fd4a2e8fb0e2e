public interface IBoundable
{
}
