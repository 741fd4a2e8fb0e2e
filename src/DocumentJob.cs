internal class DocumentJob
{
}
