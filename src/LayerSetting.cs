public abstract class LayerSetting
{
}
