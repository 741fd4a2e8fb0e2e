/// <summary>Name the picker (RenderTarget) uses for the document's model view.</summary>
internal sealed partial class DocumentManager
{
    public ModelView currentProject => SceneView;
}
