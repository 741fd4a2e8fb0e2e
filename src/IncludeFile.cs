internal class IncludeFile
{
}
