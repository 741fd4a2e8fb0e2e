public class LayerModel2
{
}
