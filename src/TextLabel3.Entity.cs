/// <summary>The scene entity a status label belongs to (one label per entity).</summary>
internal sealed partial class TextLabel3
{
    public SceneEntity Entity;
}
