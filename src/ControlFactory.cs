using SkiaSharp;

/// <summary>
/// The control factory of the start chain (ElementFactory): makes the controls of the settings
/// pages and panels. AppStartup.notifier holds the one instance.
/// </summary>
internal interface ControlFactory
{
    Button2 CreateButton(EventHandler onClick, string text = "", SKBitmap icon = null);

    IListHolder<T> CreateList<T>(int itemSize);

    CheckBoxInput CreateTextItem(string name, string text, bool multiline = false, string hint = "");

    INamedColorItem CreateLabel(string text = "");

    IColorTarget CreateColorItem(string name, SKColor color, bool allowAlpha = false);

    IOptionItem CreateNamedItem(string name, string description = "");

    IFloatSettings CreateSlider(string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "");

    DecimalBox CreateIntSlider(string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-", string description = "");

    ComboControl CreatePercentSlider(string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showValue = false, string description = "");

    ComboControl2 CreateListSelector(string name, EventHandler onChanged, List<string> items);

    ComboControl2 CreateTypeSelector(string name, EventHandler onChanged, Type enumType);

    MachineSelectorBase<T> CreateValueItem<T>(EventHandler onChanged, string name, string description = null);

    ExportModeSource CreateImageList(string name, EventHandler onChanged, List<string> items, List<SKBitmap> images = null);

    LabelControl CreateGroup(string name, List<IPersistable> children = null);

    IFrameSettings CreateRuleSet(List<IPersistable> children = null);

    ILineElement CreateColorSwatch(SKColor color, int thickness = 1);

    ProgressBar CreateSpacer();

    ColorBrush CreateImageBox(int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null);

    IEventSource CreateEmptyItem();

    ITreeNodes CreateCounter(string name, int value, int maximum);

    ChartSeries CreateSeparatorItem();

    ToolbarService CreateScrollPanel(int height);

    IDocumentStore CreateDefaultItem();

    EnumSelector<T> CreateEnumSelector<T>(string name, string description) where T : System.Enum;

    IEnumSetting<T> CreateEnumRadioGroup<T>(string name, EventHandler onChanged) where T : System.Enum;

    TextBox CreateStringList(string[] lines);

    IListItemHost CreateCountItem(int itemSize);

    ITreeSelection CreateStatusItem();

    MachineOption CreatePathItem(string name, string path);

    IItemSelector<T> CreateTypedItem<T>(string name, string description);
}
