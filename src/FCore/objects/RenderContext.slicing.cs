namespace FCore.objects
{
    /// <summary>The ids a timeline builder reads from an entity provider.</summary>
    public partial class RenderContext
    {
        System.Guid IEntityProvider.__n9302a1c5a07ae72c93755edb() => Id;

        System.Guid IEntityProvider.__n8e7d4b675144ee73361737bf() => PrintProfileId;
    }
}
