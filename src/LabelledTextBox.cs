/*
 * A chart view that shows a caption above a key-value entry. The entry's heading is copied into
 * the label field whenever the primary value changes.
 */
using System;

internal sealed class LabelledTextBox : ChartViewBase {
    private string label;
    private IToggleItem labelItem = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582511775), string.Empty);
    private IDisplaySettings displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
    public LabelledTextBox(ItemEventArgs args, string name, string caption) : base(args, name, true, true, false) {
        BuildLayout(caption);
    }
    public string GetLabel() {
        return label;
    }
    public void SetLabel(string value) {
        label = value;
    }
    private void BuildLayout(string caption) {
        // The chart is built before the display settings are set up. The display settings and
        // layout are then added as children of the model.
        BuildChart(true);
        displaySettings.SetPalette(new float[] { 100 });
        displaySettings.SetOptions(new object[] { caption });
        labelItem.IsExpanded(true);
        displaySettings.SetOptions(new object[] { labelItem });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { displaySettings, layout });
    }
    protected override void OnPrimaryChanged(object sender, EventArgs e) {
        // GetLabel only sees a new value after this handler has run.
        SetLabel(labelItem.Heading());
    }
    protected override void OnSecondaryChanged(object sender, EventArgs e) {
    }
}
