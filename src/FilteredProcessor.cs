internal class FilteredProcessor
{
}
