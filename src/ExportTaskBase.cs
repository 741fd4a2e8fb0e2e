public abstract class ExportTaskBase
{
}
