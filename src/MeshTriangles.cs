public class MeshTriangles
{
}
