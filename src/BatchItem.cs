public class BatchItem
{
}
