public class Shell
{
}
