public interface Button2
{
}
