public class ExportOptions
{
}
