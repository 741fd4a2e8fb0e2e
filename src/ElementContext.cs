public abstract class ElementContext : DataOptions
{
}
