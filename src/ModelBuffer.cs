public class ModelBuffer
{
}
