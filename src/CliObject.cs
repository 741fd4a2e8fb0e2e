public class CliObject
{
}
