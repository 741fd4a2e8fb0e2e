internal class ExportAddon
{
}
