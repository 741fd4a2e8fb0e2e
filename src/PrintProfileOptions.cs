internal class PrintProfileOptions
{
}
