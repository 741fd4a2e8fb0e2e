public interface ExportModeSource
{
}
