/// <summary>The constructors of the inkjet support part (the attachment tool adds one per model).</summary>
internal sealed partial class InkjetSupport
{
    /// <summary>An empty part, as loading and cloning create it.</summary>
    public InkjetSupport()
    {
    }

    /// <summary>A new part named <paramref name="name"/> attached to <paramref name="model"/>.</summary>
    public InkjetSupport(string name, RenderContext model, FAttachedObjectSettings settings)
        : base(model, settings, name)
    {
    }
}
