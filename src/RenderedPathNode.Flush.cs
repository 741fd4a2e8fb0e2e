/// <summary>The end of a batch of DrawMesh calls under the name the drawers use.</summary>
internal sealed partial class RenderedPathNode
{
    public void Flush() => UnbindProgram();
}
