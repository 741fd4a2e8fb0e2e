public interface IBindableControl
{
}
