/*
 * Implements ControlFactory by turning each request for a settings or UI element into a new
 * concrete control. Panels can then code against the returned interfaces without naming the
 * concrete types. Nothing is cached or shared: every call constructs a fresh instance. Apart from
 * CreateStringList joining its lines, each call hands its arguments, including the defaults
 * declared here, unchanged to the constructor.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class ElementFactory : ControlFactory
{
    public Button2 CreateButton(EventHandler onClick, string text = "", SKBitmap icon = null)
    {
        return new ImageButton(onClick, text, icon);
    }

    public IListHolder<T> CreateList<T>(int itemSize)
    {
        // itemSize goes straight to the generic thumbnail list; CreateCountItem builds the
        // non-generic TileListView from the same kind of argument.
        return new ThumbnailListView<T>(itemSize);
    }

    public CheckBoxInput CreateTextItem(string name, string text, bool multiline = false, string hint = "")
    {
        return new CheckBoxItem(name, text, multiline, hint);
    }

    public INamedColorItem CreateLabel(string text = "")
    {
        return new Label2(text);
    }

    public IColorTarget CreateColorItem(string name, SKColor color, bool allowAlpha = false)
    {
        return new ColorPickerButton(name, color, allowAlpha);
    }

    public IOptionItem CreateNamedItem(string name, string description = "")
    {
        return new NamedItem(name, description);
    }

    /// <summary>
    /// The defaults describe a 0 to 5 range starting at 1, in steps of 0.1, with unit "-". A caller
    /// passing only a name gets exactly that range, so any other range must be given explicitly.
    /// </summary>
    public IFloatSettings CreateSlider(string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "")
    {
        return new NumericInputControl(name, value, minimum, maximum, step, unit, description);
    }

    /// <summary>
    /// Integer counterpart of CreateSlider with the same 0 to 5 range and start of 1, but a step of
    /// 1.
    /// </summary>
    public DecimalBox CreateIntSlider(string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-", string description = "")
    {
        return new LabeledNumberBox(name, value, minimum, maximum, step, unit, description);
    }

    /// <summary>
    /// Shares the integer defaults of CreateIntSlider but uses unit "%" and leaves showValue off
    /// unless asked. The default range is still 0 to 5, so callers wanting 0 to 100 pass minimum
    /// and maximum themselves.
    /// </summary>
    public ComboControl CreatePercentSlider(string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showValue = false, string description = "")
    {
        return new NumericSlider(name, value, minimum, maximum, step, unit, showValue, description);
    }

    public ComboControl2 CreateListSelector(string name, EventHandler onChanged, List<string> items)
    {
        // CreateListSelector and CreateTypeSelector build the same ChoiceComboBox type. This one
        // fills it from the given strings; CreateTypeSelector fills it from an enum type.
        return new ChoiceComboBox(name, onChanged, items);
    }

    public ComboControl2 CreateTypeSelector(string name, EventHandler onChanged, Type enumType)
    {
        return new ChoiceComboBox(name, onChanged, enumType);
    }

    public MachineSelectorBase<T> CreateValueItem<T>(EventHandler onChanged, string name, string description = null)
    {
        return new ValueItem<T>(onChanged, name, description);
    }

    public ExportModeSource CreateImageList(string name, EventHandler onChanged, List<string> items, List<SKBitmap> images = null)
    {
        // images defaults to null and is passed along with items unchanged.
        return new RadioChoiceGroup(name, onChanged, items, images);
    }

    public LabelControl CreateGroup(string name, List<IPersistable> children = null)
    {
        return new Group(name, children);
    }

    public IFrameSettings CreateRuleSet(List<IPersistable> children = null)
    {
        return new FormRowPanel(children);
    }

    public ILineElement CreateColorSwatch(SKColor color, int thickness = 1)
    {
        return new SeparatorLine(color, thickness);
    }

    public ProgressBar CreateSpacer()
    {
        return new Spacer();
    }

    public ColorBrush CreateImageBox(int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null)
    {
        // With the defaults this gives a 16 by 16 box with no image, no click handler and no tag.
        return new ClickableImageBox(width, height, image, onClick, tag);
    }

    /// <summary>CreateEmptyItem under the name the job panels call it by (AppHost.Controls, PropertySources).</summary>
    public IEventSource CreateSource() => CreateEmptyItem();

    public IEventSource CreateEmptyItem()
    {
        return new CustomPropertyGrid();
    }

    public ITreeNodes CreateCounter(string name, int value, int maximum)
    {
        return new Counter(name, value, maximum);
    }

    /// <summary>CreateCounter under the name the part list's panel calls (AppHost.Controls, a dynamic call).</summary>
    public ITreeNodes CreateTreeList(string name, int value, int maximum) => CreateCounter(name, value, maximum);

    public ChartSeries CreateSeparatorItem()
    {
        return new ContainerPanel();
    }

    public ToolbarService CreateScrollPanel(int height)
    {
        return new ScrollPanel(height);
    }

    public IDocumentStore CreateDefaultItem()
    {
        return new DefaultItem();
    }

    EnumSelector<T> ControlFactory.CreateEnumSelector<T>(string name, string description)
    {
        // Explicit interface implementation: this method and CreateEnumRadioGroup are reachable
        // only through a ControlFactory reference, not through an ElementFactory variable.
        return new EnumComboBox<T>(name, description);
    }

    IEnumSetting<T> ControlFactory.CreateEnumRadioGroup<T>(string name, EventHandler onChanged)
    {
        return new EnumRadioGroup<T>(name, onChanged);
    }

    public TextBox CreateStringList(string[] lines)
    {
        // Joins the lines with the platform newline, so {"a", "b"} becomes "a" +
        // Environment.NewLine + "b", and passes that as the second constructor argument after an
        // empty first one. IsOn is set on the new box before it is returned.
        return new ExtendedTextBox(string.Empty, string.Join(Environment.NewLine, lines)) { IsOn = true };
    }

    public IListItemHost CreateCountItem(int itemSize)
    {
        return new TileListView(itemSize);
    }

    public ITreeSelection CreateStatusItem()
    {
        return new FolderTreeView();
    }

    public MachineOption CreatePathItem(string name, string path)
    {
        return new PathItem(name, path);
    }

    public IItemSelector<T> CreateTypedItem<T>(string name, string description)
    {
        return new ItemSelectorControl<T>(name, description);
    }
}
