public class MeshSimplifier
{
}
