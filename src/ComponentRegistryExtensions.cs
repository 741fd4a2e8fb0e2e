/// <summary>Registry steps the viewport selection runs under its own names.</summary>
internal static class ComponentRegistryExtensions
{
    /// <summary>Takes the highlight off every loaded model before a new pick is tested.</summary>
    public static void ClearHighlights(this IComponentRegistry registry)
    {
        foreach (FCore.objects.RenderContext model in AppSettings.Objects)
            model.IsHighlighted = false;
    }
}
