public class DSVertex
{
}
