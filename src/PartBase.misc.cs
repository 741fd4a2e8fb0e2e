/// <summary>The name the panels and commands use for the parts list.</summary>
internal partial class PartBase
{
    public System.Collections.Generic.List<FCore.objects.RenderContext> xqv
    {
        get { return StlObjects; }
        set { StlObjects = value; }
    }
}
