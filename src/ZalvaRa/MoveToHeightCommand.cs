namespace ZalvaRa;

/// <summary>
/// Command that moves objects to a fixed height above the build platform.
/// </summary>
/// <seealso cref="ScaledItemHost" />
[ToolbarHint(CommandCategory.Move, "This button allows you to quickly move your object to a fixed height from the build platform. You can use absolute translation if you need another specific amount.", 0)]
internal sealed class MoveToHeightCommand : ScaledItemHost
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MoveToHeightCommand" /> class.
    /// </summary>
    public MoveToHeightCommand() : base(EncodedStringTable.LookupString(-2032532514))
    {
        // Category and description use the same encoded string.
        SetCategory(EncodedStringTable.LookupString(-2032447577));
        SetDescription(EncodedStringTable.LookupString(-2032447577));
        SetElementType(typeof(ShapeSceneBuilder));
        SetHelpText(LocalizedStrings.LocalizedText166());
    }

    /// <summary>
    /// Gets the caption.
    /// </summary>
    /// <returns>System.String.</returns>
    public override string GetTag()
    {
        // Caption and tooltip return the same localized text.
        return LocalizedStrings.LocalizedText173();
    }

    /// <summary>
    /// Gets the tooltip.
    /// </summary>
    /// <returns>System.String.</returns>
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText173();
    }

    /// <summary>
    /// Applies a zero scale value after a change.
    /// </summary>
    /// <param name="a">The event data.</param>
    protected override void OnChanged(EventArgs a)
    {
        // The base handler runs first. Every change then ends with ApplyScale(0), whatever value
        // the change carried.
        base.OnChanged(a);
        ApplyScale(0);
    }
}
