public class SingleItemCommand
{
}
