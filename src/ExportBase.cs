public abstract class ExportBase
{
}
