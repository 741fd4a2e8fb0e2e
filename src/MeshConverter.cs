public class MeshConverter
{
}
