public class ModelInfo
{
}
