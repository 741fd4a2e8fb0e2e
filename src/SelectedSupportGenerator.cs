internal sealed class SelectedSupportGenerator
{
}
