public class ListDownloader
{
}
