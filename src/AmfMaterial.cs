public class AmfMaterial
{
}
