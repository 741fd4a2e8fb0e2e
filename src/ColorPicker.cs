public interface ColorPicker
{
}
