/*
 * Builds the toolkit's concrete controls behind interface return types: each core Create method
 * copies its arguments into locals and passes them unchanged to one constructor, adding no state
 * or checks of its own. The later one-line methods are aliases that forward to those core methods
 * under other names, with every argument required, so the core methods' defaults apply only when
 * they are called directly. Several aliases share a target; for example CreateTextBox,
 * CreateToggleItem and CreateStatus all build an ExtendedTextBox. Two methods are explicit
 * ToolkitFactory implementations, reachable only through that interface.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

public sealed class ToolkitElementFactory : ToolkitFactory
{
    /// <summary>
    /// The caption defaults to an empty string and the image to null; both reach the ImageButton
    /// constructor as they are.
    /// </summary>
    public IImageItem CreateImageButton(EventHandler clickHandler, string caption = "", SKBitmap image = null)
    {
        EventHandler eventHandler = clickHandler;
        string text = caption;
        SKBitmap sKBitmap = image;
        return new ImageButton(eventHandler, text, sKBitmap);
    }

    /// <summary>
    /// size is passed to ThumbnailListView2&lt;T&gt;, which is returned typed as
    /// CommandListView&lt;T&gt;.
    /// </summary>
    public CommandListView<T> CreateBuffer<T>(int size)
    {
        int num = size;
        ThumbnailListView2<T> result = new ThumbnailListView2<T>(num);
        return result;
    }

    /// <summary>
    /// Builds a HoverCheckBox, unchecked unless isChecked is passed as true.
    /// </summary>
    public IImageToggle CreateTextItem(string caption, string text, bool isChecked = false)
    {
        string text1 = caption;
        string text2 = text;
        bool flag = isChecked;
        HoverCheckBox result = new HoverCheckBox(text1, text2, flag);
        return result;
    }

    public IColorItem CreateThemedLabel(string caption = "")
    {
        string text = caption;
        ThemedLabel result = new ThemedLabel(text);
        return result;
    }

    /// <summary>
    /// showAlpha defaults to false and is handed to ColorSwatch with the caption and starting
    /// color.
    /// </summary>
    public IColorProperty CreateColorSwatch(string caption, SKColor color, bool showAlpha = false)
    {
        string text = caption;
        SKColor sKColor = color;
        bool flag = showAlpha;
        ColorSwatch result = new ColorSwatch(text, sKColor, flag);
        return result;
    }

    /// <summary>
    /// Returns an ExtendedTextBox typed as IToggleItem; value defaults to an empty string.
    /// </summary>
    public IToggleItem CreateKeyValue(string caption, string value = "")
    {
        string text = caption;
        string text2 = value;
        ExtendedTextBox result = new ExtendedTextBox(text, text2);
        return result;
    }

    /// <summary>
    /// With the defaults the input starts at 1 within 0 to 5, stepping by 0.1, with unit "-".
    /// Nothing here checks that minimum &lt;= value &lt;= maximum or that step is positive; the
    /// values reach UnitInputBox as given.
    /// </summary>
    public IFloatItem CreateUnitInput(string caption, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-")
    {
        string text = caption;
        float num = value;
        float num2 = minimum;
        float num3 = maximum;
        float num4 = step;
        string text2 = unit;
        UnitInputBox result = new UnitInputBox(text, num, num2, num3, num4, text2);
        return result;
    }

    /// <summary>
    /// Integer counterpart of CreateUnitInput with the same defaults except a step of 1;
    /// NumericUpDownControl receives the values unchecked.
    /// </summary>
    public IScalableItem CreateNumericUpDown(string caption, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-")
    {
        string text = caption;
        int num = value;
        int num2 = minimum;
        int num3 = maximum;
        int num4 = step;
        string text2 = unit;
        NumericUpDownControl result = new NumericUpDownControl(text, num, num2, num3, num4, text2);
        return result;
    }

    /// <summary>
    /// Same integer defaults as CreateNumericUpDown, but with unit "%" and showSpinner false, all
    /// passed to SliderSpinnerControl.
    /// </summary>
    public IPropertyBag2 CreatePercentRange(string caption, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showSpinner = false)
    {
        string text = caption;
        int num = value;
        int num2 = minimum;
        int num3 = maximum;
        int num4 = step;
        string text2 = unit;
        bool flag = showSpinner;
        SliderSpinnerControl result = new SliderSpinnerControl(text, num, num2, num3, num4, text2, flag);
        return result;
    }

    /// <summary>
    /// This overload and the next both build an EnumComboBox2; the third argument picks the
    /// overload, a list of item strings here or an enum Type below.
    /// </summary>
    public IIntSetting CreateMenu(string caption, EventHandler changedHandler, List<string> items)
    {
        string text = caption;
        EventHandler eventHandler = changedHandler;
        List<string> list = items;
        return new EnumComboBox2(text, eventHandler, list);
    }

    public IIntSetting CreateMenu(string caption, EventHandler changedHandler, Type enumType)
    {
        string text = caption;
        EventHandler eventHandler = changedHandler;
        Type type = enumType;
        return new EnumComboBox2(text, eventHandler, type);
    }

    /// <summary>
    /// displayMember defaults to null and is passed, with the handler and caption, to
    /// ObjectComboBox&lt;T&gt;.
    /// </summary>
    public ISelectionList<T> CreateTypedButton<T>(EventHandler changedHandler, string caption, string displayMember = null)
    {
        EventHandler eventHandler = changedHandler;
        string text = caption;
        string text2 = displayMember;
        return new ObjectComboBox<T>(eventHandler, text, text2);
    }

    /// <summary>
    /// images defaults to null; items and images go to IntegerRadioGroup as given, with no check
    /// here that their counts match.
    /// </summary>
    public IntegerInput CreateGallery(string caption, EventHandler changedHandler, List<string> items, List<SKBitmap> images = null)
    {
        string text = caption;
        EventHandler eventHandler = changedHandler;
        List<string> list = items;
        List<SKBitmap> list2 = images;
        return new IntegerRadioGroup(text, eventHandler, list, list2);
    }

    /// <summary>
    /// children may be null and is passed to Container2 as it is.
    /// </summary>
    public INamedItem CreateContainer(string caption, List<IPropertyBag> children = null)
    {
        string text = caption;
        List<IPropertyBag> list = children;
        return new Container2(text, list);
    }

    public IDisplaySettings CreateSelectableItem(List<IPropertyBag> children = null)
    {
        List<IPropertyBag> list = children;
        return new SelectableItem(list);
    }

    public IColorHolder CreateColorBand(SKColor color, int height = 1)
    {
        SKColor sKColor = color;
        int num = height;
        return new ColorBand(sKColor, num);
    }

    public IIntSettings CreateProgressIndicator()
    {
        ProgressIndicator result = new ProgressIndicator();
        return result;
    }

    /// <summary>
    /// Builds a SkiaPictureBox: a white, bordered, width by height box named with a fresh GUID
    /// string, which also gets the Hand cursor when a click handler is given.
    /// </summary>
    public IImageStyle CreatePictureBox(int width = 16, int height = 16, SKBitmap image = null, EventHandler clickHandler = null, object data = null)
    {
        int num = width;
        int num2 = height;
        SKBitmap sKBitmap = image;
        EventHandler eventHandler = clickHandler;
        object obj = data;
        return new SkiaPictureBox(num, num2, sKBitmap, eventHandler, obj);
    }

    /// <summary>
    /// Returns an ObjectPropertyGrid typed as IEventSource.
    /// </summary>
    public IEventSource CreateBlankItem()
    {
        ObjectPropertyGrid result = new ObjectPropertyGrid();
        return result;
    }

    public ITreeNodeContainer CreateTreeListPanel(string caption, int width, int height)
    {
        string text = caption;
        int num = width;
        int num2 = height;
        TreeListPanel result = new TreeListPanel(text, num, num2);
        return result;
    }

    public IImageNode CreateStandardItem()
    {
        ImageItemPanel result = new ImageItemPanel();
        return result;
    }

    /// <summary>
    /// height is the only argument and goes to the ScrollablePanel constructor.
    /// </summary>
    public IRootNode CreateCounter(int height)
    {
        int num = height;
        return new ScrollablePanel(num);
    }

    public IDocumentNode CreateDefaultStyle()
    {
        Style result = new Style();
        return result;
    }

    /// <summary>
    /// Explicit implementation: callers must hold a ToolkitFactory reference to reach it, as with
    /// CreateEnumRadioGroup below.
    /// </summary>
    IEnumOption<T> ToolkitFactory.CreateEnumComboBox<T>(string caption)
    {
        string text = caption;
        EnumOptionComboBox<T> result = new EnumOptionComboBox<T>(text);
        return result;
    }

    IChoiceSetting<T> ToolkitFactory.CreateEnumRadioGroup<T>(string caption, EventHandler changedHandler)
    {
        string text = caption;
        EventHandler eventHandler = changedHandler;
        EnumChoiceRadioGroup<T> result = new EnumChoiceRadioGroup<T>(text, eventHandler);
        return result;
    }

    // The names the support array panel creates its controls by (AppHost.ControlFactory).
    public INamedItem CreateLabel(string caption, List<IPropertyBag> children) => CreateContainer(caption, children);

    /// <summary>
    /// The aliases from here on forward every argument unchanged and declare no defaults, so
    /// callers must pass each value.
    /// </summary>
    public IDisplaySettings CreateSeparator(List<IPropertyBag> children) => CreateSelectableItem(children);

    public IToggleItem CreateTextBox(string caption, string value) => CreateKeyValue(caption, value);

    public IFloatItem CreateDouble(string caption, float value, float minimum, float maximum, float step, string unit) => CreateUnitInput(caption, value, minimum, maximum, step, unit);

    /// <summary>
    /// Argument order matches CreateTextItem: caption, then text, then the checked state.
    /// </summary>
    public IImageToggle CreateCheckBox(string caption, string text, bool isChecked) => CreateTextItem(caption, text, isChecked);

    public IScalableItem CreateInteger(string caption, int value, int minimum, int maximum, int step, string unit) => CreateNumericUpDown(caption, value, minimum, maximum, step, unit);

    // The names the open-edge repair panel (PathRoutingView) and the infill panel (FinishInfillPage) create their inputs by (AppHost.ItemFactory, UiFactory).
    public IScalableItem CreateIntegerItem(string caption, int value, int minimum, int maximum, int step, string unit) => CreateNumericUpDown(caption, value, minimum, maximum, step, unit);

    public IFloatItem CreateNumberInput(string caption, float value, float minimum, float maximum, float step, string unit) => CreateUnitInput(caption, value, minimum, maximum, step, unit);

    // The names the dialog windows' base (ChartViewBase) creates its OK/Cancel row by (AppHost.Factory).
    public IImageItem CreateImageItem(EventHandler key, string text, SKBitmap image) => CreateImageButton(key, text, image);

    public IColorItem CreateColorItem(string caption) => CreateThemedLabel(caption);

    public IDisplaySettings CreateDisplaySettings(List<IPropertyBag> children) => CreateSelectableItem(children);

    // The name the sprue settings page (SettingsGroup) creates its table by (AppHost.DisplaySettings).
    public IDisplaySettings Create(List<IPropertyBag> children) => CreateSelectableItem(children);

    // The names the z-bleed compensation panel (MeasurementPanel) creates its controls by.
    public INamedItem CreateNamedItem(string caption, List<IPropertyBag> children) => CreateContainer(caption, children);

    public IFloatItem CreateFloatItem(string caption, float value, float minimum, float maximum, float step, string unit) => CreateUnitInput(caption, value, minimum, maximum, step, unit);

    public IImageToggle CreateImageToggle(string caption, string text, bool isChecked) => CreateTextItem(caption, text, isChecked);

    public IColorHolder CreateColor(SKColor color, int height) => CreateColorBand(color, height);

    // The names the info screen and the job diagnosis page create their controls by (AppHost.Factory).
    public IToggleItem CreateToggleItem(string caption, string value) => CreateKeyValue(caption, value);

    public IToggleItem CreateStatus(string caption, string value) => CreateKeyValue(caption, value);

    public IImageStyle CreateImage(int width, int height, SKBitmap image, EventHandler clickHandler, object data) => CreatePictureBox(width, height, image, clickHandler, data);

    public INamedItem CreateGroup(string caption, List<IPropertyBag> children) => CreateContainer(caption, children);

    public IDisplaySettings CreateTable(List<IPropertyBag> children) => CreateSelectableItem(children);

    /// <summary>
    /// Overloads the CreateLabel above by arity: a caption alone builds a ThemedLabel, while a
    /// caption plus children builds a Container2.
    /// </summary>
    public IColorItem CreateLabel(string caption) => CreateThemedLabel(caption);

    // The names the array copy panel (ChartSimulationPage) creates its inputs by (AppHost.Factory).
    public IFloatItem CreateNumeric(string caption, float value, float minimum, float maximum, float step, string unit) => CreateUnitInput(caption, value, minimum, maximum, step, unit);

    public IntegerInput CreateChoice(string caption, EventHandler changedHandler, List<string> items, List<SKBitmap> images) => CreateGallery(caption, changedHandler, items, images);

    public IImageToggle CreateToggle(string caption, string text, bool isChecked) => CreateTextItem(caption, text, isChecked);

    /// <summary>
    /// The lines array is passed to LineNumberedCodeBox as it is, with no copy made here.
    /// </summary>
    public IHeadedItem CreateCodeBox(string[] lines)
    {
        string[] array = lines;
        LineNumberedCodeBox result = new LineNumberedCodeBox(array);
        return result;
    }

    /// <summary>
    /// Builds a TileListView of the given size, returned typed as IImageExporter.
    /// </summary>
    public IImageExporter CreateOrdinal(int size)
    {
        int num = size;
        TileListView result = new TileListView(num);
        return result;
    }

    public ITreeItemCollection CreateDefaultText()
    {
        DefaultText result = new DefaultText();
        return result;
    }

    /// <summary>
    /// Builds a TextInputControl from the caption and the starting text.
    /// </summary>
    public IValueEditor CreateTextInput(string caption, string text)
    {
        string text1 = caption;
        string text2 = text;
        TextInputControl result = new TextInputControl(text1, text2);
        return result;
    }
}
