public interface ComboControl
{
}
