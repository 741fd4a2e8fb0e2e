public interface CheckBoxInput
{
}
