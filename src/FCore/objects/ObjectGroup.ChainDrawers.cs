namespace FCore.objects
{
    /// <summary>The name the child link (ChildLink.cs) uses for the part's support set.</summary>
    public partial class ObjectGroup
    {
        public SupportObjectSet ChainDrawers => supports;
    }
}
