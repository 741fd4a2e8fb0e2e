public abstract class ExporterBase
{
}
