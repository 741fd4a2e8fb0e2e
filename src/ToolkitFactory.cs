using SkiaSharp;

/// <summary>
/// The second control factory (ToolkitElementFactory.cs): the same controls behind the panels' item
/// interfaces (IDisplaySettings, INamedItem, IToggleItem...). AppHost.ControlToolkit is this factory.
/// </summary>
internal interface ToolkitFactory
{
    IImageItem CreateImageButton(EventHandler clickHandler, string caption = "", SKBitmap image = null);

    CommandListView<T> CreateBuffer<T>(int size);

    IImageToggle CreateTextItem(string caption, string text, bool isChecked = false);

    IColorItem CreateThemedLabel(string caption = "");

    IColorProperty CreateColorSwatch(string caption, SKColor color, bool showAlpha = false);

    IToggleItem CreateKeyValue(string caption, string value = "");

    IFloatItem CreateUnitInput(string caption, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-");

    IScalableItem CreateNumericUpDown(string caption, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-");

    IPropertyBag2 CreatePercentRange(string caption, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showSpinner = false);

    IIntSetting CreateMenu(string caption, EventHandler changedHandler, List<string> items);

    IIntSetting CreateMenu(string caption, EventHandler changedHandler, Type enumType);

    ISelectionList<T> CreateTypedButton<T>(EventHandler changedHandler, string caption, string displayMember = null);

    IntegerInput CreateGallery(string caption, EventHandler changedHandler, List<string> items, List<SKBitmap> images = null);

    INamedItem CreateContainer(string caption, List<IPropertyBag> children = null);

    IDisplaySettings CreateSelectableItem(List<IPropertyBag> children = null);

    IColorHolder CreateColorBand(SKColor color, int height = 1);

    IIntSettings CreateProgressIndicator();

    IImageStyle CreatePictureBox(int width = 16, int height = 16, SKBitmap image = null, EventHandler clickHandler = null, object data = null);

    IEventSource CreateBlankItem();

    ITreeNodeContainer CreateTreeListPanel(string caption, int width, int height);

    IImageNode CreateStandardItem();

    IRootNode CreateCounter(int height);

    IDocumentNode CreateDefaultStyle();

    IEnumOption<T> CreateEnumComboBox<T>(string caption) where T : System.Enum;

    IChoiceSetting<T> CreateEnumRadioGroup<T>(string caption, EventHandler changedHandler) where T : System.Enum;

    IHeadedItem CreateCodeBox(string[] lines);

    IImageExporter CreateOrdinal(int size);

    ITreeItemCollection CreateDefaultText();

    IValueEditor CreateTextInput(string caption, string text);
}
