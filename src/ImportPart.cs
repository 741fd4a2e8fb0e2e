internal class ImportPart
{
}
