using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// A drawing of two strokes for the support type.
/// </summary>
internal sealed class SupportType : CanvasBase
{
    /// <summary>
    /// Draws the two strokes.
    /// </summary>
    protected override void DrawCanvas()
    {
        // All points lie within 0 to 1 on both axes. The first stroke has three points and the
        // second has four.
        SkiaSharp.SKPoint[] seconds = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0, 1),//start
            new SkiaSharp.SKPoint(0.05f, 0.75f),
            new SkiaSharp.SKPoint(0.25f, 0.95f)
        };
        SkiaSharp.SKPoint[] third = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0.15f, 0.65f),
            new SkiaSharp.SKPoint(0.35f, 0.85f),
            new SkiaSharp.SKPoint(0.95f, 0.25f),
            new SkiaSharp.SKPoint(0.75f, 0.05f)
        };

        // Both strokes use the same resource string, colour and width, so they render alike.
        DrawPolygon(seconds, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(third, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}
/// <summary>
/// A boolean parameter with its default and display settings.
/// </summary>
internal sealed class ScaleCompensationToggle
{
    /// <summary>
    /// Backing field of type.
    /// </summary>
    private string _type;

    /// <summary>
    /// Backing field of currentvalue.
    /// </summary>
    private bool _currentValue;

    /// <summary>
    /// Backing field of defaultvalue.
    /// </summary>
    private bool _defaultValue;

    /// <summary>
    /// Backing field of tooltip.
    /// </summary>
    private string _tooltip;

    /// <summary>
    /// Backing field of showname.
    /// </summary>
    private string _showName;

    /// <summary>
    /// Backing field of visible.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// Backing field of enable.
    /// </summary>
    private bool _enable;
    /// <summary>
    /// Gets or sets the value of type
    /// </summary>
    public string type
    {
        get 
        { 
            return _type; 
        }
        set 
        { 
            _type = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of currentvalue
    /// </summary>
    public bool currentvalue
    {
        get 
        { 
            return _currentValue; 
        }
        set
        { 
            _currentValue = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of defaultvalue
    /// </summary>
    public bool defaultvalue
    {
        get 
        { 
            return _defaultValue; 
        }
        set 
        { 
            _defaultValue = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of tooltip
    /// </summary>
    public string tooltip
    {
        get 
        { 
            return _tooltip; 
        }
        set
        { 
            _tooltip = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of showname
    /// </summary>
    public string showname
    {
        get 
        { 
            return _showName; 
        }
        set 
        { 
            _showName = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of visible
    /// </summary>
    public bool visible
    {
        get 
        { 
            return _visible; 
        }
        set 
        { 
            _visible = value; 
        }
    }

    /// <summary>
    /// Gets or sets the value of enable
    /// </summary>
    public bool enable
    {
        get 
        { 
            return _enable; 
        }
        set 
        { 
            _enable = value; 
        }
    }
}
/// <summary>
/// Extension methods for the key service that allow us to serialize and deserialize our keys properly.
/// </summary>
internal static class EnumText
{
    /// <summary>
    /// Serializes the given FKey value to a string representation.
    /// </summary>
    /// <param name="value">The FKey value to serialize.</param>
    /// <returns>A string representation of the FKey value.</returns>
    public static string ToDisplayString(this FCore.fservices.KeyService.FKey value)
    {
        // Modifiers are always appended in the fixed order Control, Alt, Shift, Meta, followed by
        // the key part. Two values with the same bits therefore always give the same text.
        string key = string.Empty;
        if ((value & FCore.fservices.KeyService.FKey.Control) != 0)
            key += ResourceStrings.GetString(1582475038);
        if ((value & FCore.fservices.KeyService.FKey.Alt) != 0)
            key += ResourceStrings.GetString(1582475026);
        if ((value & FCore.fservices.KeyService.FKey.Shift) != 0)
            key += ResourceStrings.GetString(1582475015);
        if ((value & FCore.fservices.KeyService.FKey.Meta) != 0)
            key += ResourceStrings.GetString(1582475066);

        // KeyMask keeps only the key bits, so the enum name printed after the modifiers never
        // repeats them. With no key bits set, the text ends with the enum's ToString of zero.
        FCore.fservices.KeyService.FKey mask = FCore.fservices.KeyService.FKey.KeyMask & value;
        key += mask.ToString();

        return key;
    }

    /// <summary>
    /// Deserializes the given string representation to an FKey value.
    /// </summary>
    /// <param name="text">The string representation of the FKey value.</param>
    /// <returns>The deserialized FKey value.</returns>
    public static FCore.fservices.KeyService.FKey ParseKeyString(this string text)
    {
        // Null or empty text yields Unknown without splitting.
        FCore.fservices.KeyService.FKey parsed = FCore.fservices.KeyService.FKey.Unknown;

        if (string.IsNullOrEmpty(text))
            return parsed;

        // The last token is the key and every earlier token is a modifier. A trailing '+' leaves
        // an empty last token, which Enum.TryParse rejects, so the result is Unknown.
        string[] keys = text.Split('+');
        // Fail to parse the key itself
        if (!Enum.TryParse(keys[keys.Length - 1], out parsed))
            return FCore.fservices.KeyService.FKey.Unknown;

        // Check the modifiers in front of the key
        for (int i = 0; i < keys.Length - 1; i++)
        {
            // Equals here is ordinal and case-sensitive, so a token with other casing or
            // surrounding spaces matches nothing. Unmatched tokens are skipped without error. A
            // repeated modifier is harmless because OR-ing the same bit twice changes nothing.
            if (keys[i].Equals(ResourceStrings.GetString(1582475054)))
                parsed |= FCore.fservices.KeyService.FKey.Control;
            if (keys[i].Equals(ResourceStrings.GetString(1582475043)))
                parsed |= FCore.fservices.KeyService.FKey.Shift;
            if (keys[i].Equals(ResourceStrings.GetString(1582475223)))
                parsed |= FCore.fservices.KeyService.FKey.Alt;
            if (keys[i].Equals(ResourceStrings.GetString(1582475209)))
                parsed |= FCore.fservices.KeyService.FKey.Meta;
        }
        // The modifier checks run in a different order than in ToDisplayString. That does not
        // matter because the bits are only OR-ed together.
        return parsed;
    }
}
/// <summary>
/// The variables of the non-linear filter.
/// </summary>
[Localized("NonLineairFilterVariables")]
internal sealed class NonLinearFilter : IItemProvider
{
    /// <summary>
    /// Backing field of Input.
    /// </summary>
    int _input;

    /// <summary>
    /// Gets or sets the input value.
    /// </summary>
    [NamePrefix("Input")]
    public int Input
    {
        get
        {
            return _input;
        }
        set
        {
            _input = value;
        }
    }

    /// <summary>
    /// Gets the variables.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public List<ListElement> GetVariables()
    {
        // Each call returns a new empty list, so a caller that adds to it does not affect later
        // calls.
        return new List<ListElement>();
    }

    /// <summary>
    /// Creates the items.
    /// </summary>
    /// <returns>A new list of items.</returns>
    public static List<ListElement> CreateItems()
    {
        return new List<ListElement>();
    }
}
/// <summary>
/// The variables that describe a layer.
/// </summary>
[Localized("Layer")]
internal sealed class LayerCounter : IItemProvider
{
    /// <summary>
    /// The integer value.
    /// </summary>
    private int _layer;

    /// <summary>
    /// The float value.
    /// </summary>
    private float _height;

    /// <summary>
    /// Creates an instance of LayerCounter.
    /// </summary>
    /// <param name="layer">The integer value</param>
    /// <param name="height">The float value</param>
    public LayerCounter(int layer, float height)
    {
        _layer = layer;
        _height = height;
    }

    /// <summary>
    /// Gets the variables.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public List<ListElement> GetVariables()
    {
        // The layer number always comes first and the height second. Readers that index the list
        // depend on this order.
        var ts = new List<ListElement>();
        ts.Add(new IntegerItem(ResourceStrings.GetString(1582491006), _layer));
        ts.Add(new FloatItem(ResourceStrings.GetString(1582490988), _height));
        return ts;
    }
}/// <summary>
/// <summary>
/// A command that compacts slice curves by removing the empty layers.
/// </summary>
[ImageAttribute(SettingsPage.SliceCurves, "\r\n        This command will allow you to compact a slice curves file. It will remove the emtpy layers and will sort the remaining layers starting from the lowest. \r\nYou use this if you removed unnecessary slice curve first and rebuild the layers to form a closed set of slice curves.\r\n", 0)]
internal sealed class CompactSliceCurvesCommand : CommandBase
{
    /// <summary>
    /// Creates an instance of CompactSliceCurvesCommand.
    /// </summary>
    public CompactSliceCurvesCommand() : base(ResourceStrings.GetString(1582520484))
    {
        SetLabel(ResourceStrings.GetString(1582543747));
        SetTooltip(ResourceStrings.GetString(1582543786));

        DefaultSize = 1190;
        SetCategory(ResourceStrings2.mvt());
        SetItemType(typeof(CompactSliceCurvesIcon));
    }

    /// <summary>
    /// The getdescription
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        string main = ResourceStrings2.kuf();
        main += GetHeaderText();
        return main;
    }

    /// <summary>
    /// The getmessage
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string GetDescriptionText()
    {
        string main = ResourceStrings2.kug();
        main += GetFormattedHeaderText();
        return main;
    }

    /// <summary>
    /// Compacts the slice curves of the loaded models.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // Only models passing IsMarked() that are SLC, SVG or CLI documents are considered.
        // Every other loaded model is left untouched.
        var models = AppSettings.LoadedModels
            .Where(ds => ds.IsMarked())
            .Where(ds => ds.GetMode() == ItemKind3.Slc || ds.GetMode() == ItemKind3.Svg || ds.GetMode() == ItemKind3.Cli)
            .ToList();
        // The early return comes before Profiler.Begin(), so Begin and End stay paired on every path.
        if (models.Count == 0)
        {
            AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mbx());
            return;
        }

        Profiler.Begin();

        var compactAction = new SupportBatch();

        foreach (var fs in models)
        {
            // Only a model whose qwm() holds exactly one item, and that item is a CurveGroup, is
            // compacted. Any other layout is skipped without a message.
            if (fs.GetMeshList().Count == 1 && fs.GetMeshList().First() is CurveGroup group)
            {
                var compacted = CurveGroup.FilterNonEmpty(group.GetLayers(), out var changed);
                // Models whose layers did not change get no applier, so they do not take part in
                // the undo step.
                if (changed)
                    compactAction.Add(new StructureApplier(fs, compacted));
            }
        }

        // Every compaction goes into one batch, so a single undo entry covers all models changed
        // by this run.
        if (compactAction.HasAny())
            AppSettings.UndoStack.AddStep(compactAction, false);
        Profiler.End();
    }
}
/// <summary>
/// A command that opens the panel for generating a floor.
/// </summary>
[ImageAttribute(SettingsPage.Move, "If you have a large vertical print area on your print table and your parts are small you can add one or more floors. Floors help you to increase the output of your printer. You can use this tool to add a floor. A popup box will appear that will present various options for generating a floor. The floor is generated according to a recursive algoritm that generates a structure without large overhangs. Secondly it has a 'weakness' over its diagonals that allows you to break away the structure more easily ", 0)]
internal sealed class GenerateFloorCommand : CommandBase
{
    /// <summary>
    /// Creates an instance of GenerateFloorCommand.
    /// </summary>
    public GenerateFloorCommand() : base(ResourceStrings.GetString(1582521641))
    {
        SetLabel(ResourceStrings.GetString(1582540776));
        SetTooltip(ResourceStrings.GetString(1582540776));

        IsReadOnly(true);

        SetItemType(typeof(HatchedFrameDrawer));
        SetCategory(ResourceStrings2.klv());
    }

    /// <summary>
    /// The getdescription
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        return ResourceStrings2.klv();
    }

    /// <summary>
    /// The getmessage
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string GetDescriptionText()
    {
        return ResourceStrings2.klv();
    }

    /// <summary>
    /// Opens the floor panel when it can be shown.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // The floor panel is built and added only when peh<BranchTreePanel>() returns true.
        if (AppHost.ajpy().peh<BranchTreePanel>())
        {
            var newstate = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582489686), false);
            var command = new BranchTreePanel(newstate);

            AddEntry(command, newstate);
        }
    }
}
/// <summary>
 /// The options of the application.
 /// </summary>
internal class AppOptions
{/// <summary>
 /// Gets whether the options are available.
 /// </summary>
 /// <returns></returns>
    public virtual bool IsAvailable()
    {
        return true;
    }
}
/// <summary>
/// An edge between two points.
/// </summary>
internal sealed partial class Edge
{/// <summary>
 /// The first point.
 /// </summary>
    public LongVector First;

    /// <summary>
    /// The second point.
    /// </summary>
    public LongVector Second;

    /// <summary>
    /// Creates an instance of Edge.
    /// </summary>
    /// <param name="first">The first point</param>
    /// <param name="second">The second point</param>
    public Edge(LongVector first, LongVector second)
    {
        First = first;
        Second = second;
    }
}/// <summary>
/// A command that starts the support refresh tool.
/// </summary>
internal sealed class OpenDialogCommand : CommandBase
{
    /// <summary>
    /// Creates an instance of OpenDialogCommand.
    /// </summary>
    public OpenDialogCommand() : base(ResourceStrings.GetString(1582378945))
    {
        IsLocked(false);
    }

    /// <summary>
    /// Gets the code text.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        return ResourceStrings2.lcg();
    }

    /// <summary>
    /// Gets the message text.
    /// </summary>
    /// <returns>The operation result.</returns>
    public override string GetDescriptionText()
    {
        return ResourceStrings2.lcg();
    }

    /// <summary>
    /// Starts the tool.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        var coi = new SupportRefreshTool(ResourceStrings2.lcf(), null, true);

        // The tool is made invisible before SetTool installs it.
        coi.SetVisible(false);
        AppSettings.SetTool(coi, false);
        CommandRegistry.Delete.SetIsEnabled(true);
    }
}
/// <summary>
/// A bitmap and its layer info.
/// </summary>
internal sealed class PreviewItem2
{
    /// <summary>
    /// The name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The scale as text.
    /// </summary>
    public string Scale;

    /// <summary>
    /// The ratio as text.
    /// </summary>
    public string Ratio;

    /// <summary>
    /// The image.
    /// </summary>
    public SkiaSharp.SKBitmap Image;

    /// <summary>
    /// Creates an instance of PreviewItem2.
    /// </summary>
    /// <param name="name">The name</param>
    /// <param name="height">The height value</param>
    /// <param name="amount">The value divided by the height for the ratio</param>
    /// <param name="image">The image</param>
    public PreviewItem2(string name, float height, float amount, SkiaSharp.SKBitmap image)
    {
        // The ratio is amount divided by height. For example, 500 / 2000 gives 0.25. When both are
        // zero the result is NaN, which is handled below. A zero height with a nonzero amount
        // gives infinity, which is formatted as it is.
        float ratio = amount / height;

        Image = image;
        Name = name;
        // Height is shown divided by 1000. For example, a height of 2000 shows as 2 in the
        // resource format.
        Scale = (height / 1000f).ToString(ResourceStrings.GetString(1582503786));
        if (float.IsNaN(ratio))
            Ratio = ResourceStrings.GetString(1582377453);
        else
            Ratio = ratio.ToString(ResourceStrings.GetString(1582507410));
    }
}
/// <summary>
/// A command that switches the view to the bottom view.
/// </summary>
[ImageAttribute(SettingsPage.View, "Switch the view to bottom view.", 0)]
internal sealed class ViewBottomCommand : CommandBase3
{
    /// <summary>
    /// Creates an instance of ViewBottomCommand.
    /// </summary>
    public ViewBottomCommand() : base(ResourceStrings.GetString(1582519280))
    {
        SetLabel(ResourceStrings.GetString(1582529057));
        SetTooltip(ResourceStrings.GetString(1582529057));

        AssignShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        SetItemType(typeof(ScaleOverlayRenderer));
    }

    /// <summary>
    /// Gets the code text.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        return ResourceStrings2.kqx();
    }

    /// <summary>
    /// The getmessage
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string GetDescriptionText()
    {
        return ResourceStrings2.kqx();
    }

    /// <summary>
    /// Switches to the bottom view.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        DisableSwitches();

        IsVisible(true);
        AppSettings.ViewMode = ShadingMode.Bottom;
        AppSettings.MinScale = 1f;
        AppSettings.DragStartPosition = Vector3.Zero2;
        // The pointer is placed on the axis at minus the selected machine's GetMaxHeight(). For example,
        // 150 gives a Z of -150.
        AppSettings.PointerPosition = new Vector3(0f, 0f, -AppSettings.GetSelectedMachine().GetMaxHeight());
        // The message is registered after every view setting above has been assigned, so any
        // handler that reads AppSettings on it sees the bottom-view values.
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, true, true, false, true));
    }
}
