public interface IValueEditor
{
}
