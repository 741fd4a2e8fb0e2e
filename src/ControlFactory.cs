using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Builds the controls of the panels (ElementFactory). Each method returns a new control behind
/// one of the control interfaces.
/// </summary>
internal interface ControlFactory
{
    Button2 CreateButton(EventHandler onClick, string text = "", SKBitmap icon = null);

    IListHolder<T> CreateList<T>(int itemSize);

    /// <summary>A check box: name, caption, initial checked state and hint.</summary>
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

    EnumSelector<T> CreateEnumSelector<T>(string name, string description) where T : Enum;

    IEnumSetting<T> CreateEnumRadioGroup<T>(string name, EventHandler onChanged) where T : Enum;

    System.Windows.Forms.TextBox CreateStringList(string[] lines);

    IListItemHost CreateCountItem(int itemSize);

    ITreeSelection CreateStatusItem();

    MachineOption CreatePathItem(string name, string path);

    IItemSelector<T> CreateTypedItem<T>(string name, string description);
}

/// <summary>
/// The other names the panels use for ControlFactory methods; each builds the same control as the
/// ControlFactory method it calls.
/// </summary>
internal static class ControlFactoryExtensions
{
    // Check boxes.
    public static CheckBoxInput CreateCheckBox(this ControlFactory f, string name, string text, bool isChecked = false, string hint = "") => f.CreateTextItem(name, text, isChecked, hint);

    public static CheckBoxInput FAddCheckBox(this ControlFactory f, string name, string text, bool isChecked = false, string hint = "") => f.CreateTextItem(name, text, isChecked, hint);

    public static CheckBoxInput CreateBValueToggle(this ControlFactory f, string name, string text, bool isChecked = false, string hint = "") => f.CreateTextItem(name, text, isChecked, hint);

    public static CheckBoxInput CreateCheckBoxInput(this ControlFactory f, string name, string text, bool isChecked = false, string hint = "") => f.CreateTextItem(name, text, isChecked, hint);

    // Whole-number boxes.
    public static DecimalBox CreateIntBox(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-", string description = "") => f.CreateIntSlider(name, value, minimum, maximum, step, unit, description);

    public static DecimalBox CreateIntUValueNumeric(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-", string description = "") => f.CreateIntSlider(name, value, minimum, maximum, step, unit, description);

    public static DecimalBox CreateDecimalBox(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "-", string description = "") => f.CreateIntSlider(name, value, minimum, maximum, step, unit, description);

    // Sliders with a number field.
    public static ComboControl CreateCombo(this ControlFactory f, string name, int value, int minimum, int maximum, int step, string unit, bool showValue, string description) => f.CreatePercentSlider(name, value, minimum, maximum, step, unit, showValue, description);

    public static ComboControl FAddComboBox(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showValue = false, string description = "") => f.CreatePercentSlider(name, value, minimum, maximum, step, unit, showValue, description);

    public static ComboControl CreateIntegerInput(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showValue = false, string description = "") => f.CreatePercentSlider(name, value, minimum, maximum, step, unit, showValue, description);

    public static ComboControl CreateSpinner(this ControlFactory f, string name, int value = 1, int minimum = 0, int maximum = 5, int step = 1, string unit = "%", bool showValue = false, string description = "") => f.CreatePercentSlider(name, value, minimum, maximum, step, unit, showValue, description);

    // Drop-down lists.
    public static ComboControl2 CreateCombo(this ControlFactory f, string name, EventHandler onChanged, List<string> items) => f.CreateListSelector(name, onChanged, items);

    public static ComboControl2 CreateComboBox(this ControlFactory f, string name, EventHandler onChanged, List<string> items) => f.CreateListSelector(name, onChanged, items);

    public static ComboControl2 CreateDropDownList(this ControlFactory f, string name, EventHandler onChanged, List<string> items) => f.CreateListSelector(name, onChanged, items);

    public static ComboControl2 CreateEditorCombobox(this ControlFactory f, string name, EventHandler onChanged, Type enumType) => f.CreateTypeSelector(name, onChanged, enumType);

    public static ComboControl2 CreateEnumCombo(this ControlFactory f, string name, EventHandler onChanged, Type enumType) => f.CreateTypeSelector(name, onChanged, enumType);

    // Decimal inputs.
    public static IFloatSettings CreateFloatInput(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    public static IFloatSettings CreateFloatBox(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    public static IFloatSettings CreateFloatSetting(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    public static IFloatSettings CreateFloatValueNumeric(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    public static IFloatSettings FAddFloatBox(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    public static IFloatSettings CreateFloatSlider(this ControlFactory f, string name, float value = 1f, float minimum = 0f, float maximum = 5f, float step = 0.1f, string unit = "-", string description = "") => f.CreateSlider(name, value, minimum, maximum, step, unit, description);

    // Rows and tables of controls.
    public static IFrameSettings CreateFrame(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateFrameSettings(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateGrid(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateRowPanel(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateTable(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateTableLayout(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings FAddThinListView(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    public static IFrameSettings CreateFormRow(this ControlFactory f, List<IPersistable> children = null) => f.CreateRuleSet(children);

    // Titled groups.
    public static LabelControl CreateLabel(this ControlFactory f, string name, List<IPersistable> children) => f.CreateGroup(name, children);

    public static LabelControl CreateGroupLabel(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    public static LabelControl CreateGroupLayout(this ControlFactory f, string name, List<IPersistable> children) => f.CreateGroup(name, children);

    public static LabelControl CreateLabelControl(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    public static LabelControl CreatePanel(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    public static LabelControl CreatePage(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    public static LabelControl FAddDialogPanel(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    public static LabelControl CreateGroupPanel(this ControlFactory f, string name, List<IPersistable> children = null) => f.CreateGroup(name, children);

    // Text labels.
    public static INamedColorItem CreateTextItem(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem CreateTextLabel(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem CreateNamedColorItem(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem CreateColorItem(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem CreateLabelElement(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem FAddFTListViewWithLabels(this ControlFactory f, string text) => f.CreateLabel(text);

    public static INamedColorItem CreateLabelItem(this ControlFactory f, string text) => f.CreateLabel(text);

    // Named text options.
    public static IOptionItem CreateOption(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateOptionItem(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateFileItem(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateTextField(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateTextInput(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateTextOption(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    public static IOptionItem CreateTextBox(this ControlFactory f, string name, string text = "") => f.CreateNamedItem(name, text);

    public static IOptionItem CreateNamedOption(this ControlFactory f, string name, string description = "") => f.CreateNamedItem(name, description);

    // Image boxes.
    public static ColorBrush CreateIcon(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    public static ColorBrush CreateIconButton(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    public static ColorBrush CreateBrush(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    public static ColorBrush CreateBitmapBrush(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    public static ColorBrush CreateImageElement(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    public static ColorBrush CreateClickableImage(this ControlFactory f, int width = 16, int height = 16, SKBitmap image = null, EventHandler onClick = null, object tag = null) => f.CreateImageBox(width, height, image, onClick, tag);

    // Radio groups.
    public static ExportModeSource CreateOptionSwitch(this ControlFactory f, string name, EventHandler onChanged, List<string> items, List<SKBitmap> images = null) => f.CreateImageList(name, onChanged, items, images);

    public static ExportModeSource CreateRadioGroup(this ControlFactory f, string name, EventHandler onChanged, List<string> items, List<SKBitmap> images = null) => f.CreateImageList(name, onChanged, items, images);

    // Other controls.
    public static Button2 CreatePushButton(this ControlFactory f, EventHandler onClick, string text = "", SKBitmap icon = null) => f.CreateButton(onClick, text, icon);

    public static IColorTarget CreateColorPicker(this ControlFactory f, string name, SKColor color, bool allowAlpha = false) => f.CreateColorItem(name, color, allowAlpha);

    public static ProgressBar CreateProgressBar(this ControlFactory f) => f.CreateSpacer();

    public static ProgressBar CreateProgressSpacer(this ControlFactory f) => f.CreateSpacer();

    public static ChartSeries CreateChart(this ControlFactory f) => f.CreateSeparatorItem();

    public static ChartSeries CreateContainerPanel(this ControlFactory f) => f.CreateSeparatorItem();

    public static ToolbarService CreateSidePanel(this ControlFactory f, int height) => f.CreateScrollPanel(height);

    public static IDocumentStore CreateDocumentStore(this ControlFactory f) => f.CreateDefaultItem();

    public static IDocumentStore CreateGroupLayout(this ControlFactory f) => f.CreateDefaultItem();

    public static IEventSource CreateItemView(this ControlFactory f) => f.CreateEmptyItem();

    public static IEventSource CreatePropertyGrid(this ControlFactory f) => f.CreateEmptyItem();

    public static IListItemHost CreateListHost(this ControlFactory f, int itemSize) => f.CreateCountItem(itemSize);

    public static IListItemHost CreateListView(this ControlFactory f, int itemSize) => f.CreateCountItem(itemSize);

    public static ITreeSelection CreateFolderTree(this ControlFactory f) => f.CreateStatusItem();

    public static System.Windows.Forms.TextBox CreateStringListBox(this ControlFactory f, string[] lines) => f.CreateStringList(lines);
}
