public abstract class ExportTask
{
}
