public class MeshVertex
{
}
