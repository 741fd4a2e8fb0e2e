public class ModelResources
{
}
