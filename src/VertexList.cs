public class VertexList
{
}
