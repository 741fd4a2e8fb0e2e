public class CommandGroup
{
}
