public class FStl
{
}
