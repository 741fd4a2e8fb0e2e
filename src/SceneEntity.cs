public class SceneEntity
{
}
