public interface ComboControl2
{
}
