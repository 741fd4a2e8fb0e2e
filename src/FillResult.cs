public class FillResult
{
}
