public interface ILayerSource
{
}
