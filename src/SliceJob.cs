public class SliceJob
{
}
