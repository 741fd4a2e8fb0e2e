public abstract class BaseEncoder
{
}
