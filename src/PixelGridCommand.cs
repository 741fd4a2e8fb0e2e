/*
 * A toolbar toggle for the pixel grid over the build table. Each change flips ShowPixelGrid in the
 * scene settings, and Close then derives the icon, element type and read-only state from that
 * flag. The constructor calls Close once so the button matches the stored setting from the start.
 */
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "This command helps you to show the pixel grid over your build table. This helps you to align parts of your model precisely", 0)]
internal sealed class PixelGridCommand : Command
{
    #region Command overrides

    public PixelGridCommand() : base(EncodedStringTable.LookupString(-2032662713))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481774));
        SetDescription(EncodedStringTable.LookupString(-2032442701));
        SetElementType(typeof(CheckerboardPainter));
        Close();
        Priority = 1117;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0333();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0343();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        
        // The flip must come before Close, because Close reads the new value: turning the grid on
        // shows the checkerboard icon and marks the command read-only.
        SceneState.GetSettings().ShowPixelGrid = !SceneState.GetSettings().ShowPixelGrid;

        Close();

        // Marks the overlay labels as not built and publishes an OptionFlags message so MessageBus
        // subscribers learn of the change.
        SceneOverlay.labelsBuilt = false;
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }
    #endregion

    #region Command implementation

    public override void Close()
    {    
        SKBitmap imageHex;
        if (!SceneState.GetSettings().ShowPixelGrid)
        {
            imageHex = IconCache.GetIcon(typeof(DefaultTool), null);
        }
        else
        {
            imageHex = IconCache.GetIcon(typeof(CheckerboardPainter), null);
        }
        
        SetIcon(imageHex);
        SetElementType(SceneState.GetSettings().ShowPixelGrid ? typeof(CheckerboardPainter) : typeof(DefaultTool));
        SetReadOnly(SceneState.GetSettings().ShowPixelGrid);
    }

    #endregion
}
