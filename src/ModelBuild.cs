public class ModelBuild
{
}
