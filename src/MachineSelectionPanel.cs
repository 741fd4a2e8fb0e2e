using System;
using FCore.pelleria;
using SkiaSharp;

internal sealed class MachineSelectionPanel : ChartViewBase
{
    private static readonly int PreviewSize = 100;

    public Machine SelectedMachine;
    private IDisplaySettings rootSettings;
    private IImageStyle previewImage;
    private IDisplaySettings listSettings;
    private IColorItem highlightItem;
    private ISelectionList<Machine> machineList;

    /// <summary>
    /// Calls run in order: the chart is built first so the items exist before they are configured.
    /// </summary>
    private void InitializeView()
    {
        BuildChart(true);
        highlightItem.IsHighlighted(true);
        previewImage.Tint(SKColors.White);
        previewImage.IsChecked(true);
        rootSettings.ConfigureLight(2, false, 100f);
        rootSettings.ConfigureLight(2, true, 110f);
        listSettings.SetPalette(new float[] { 100f });
        listSettings.SetOptions(new object[] { highlightItem });
        // The second SetOptions call is given only the machine list, after the highlight item was
        // passed in the first.
        listSettings.SetOptions(new object[] { machineList });
        rootSettings.SetOptions(new object[] { listSettings, previewImage });
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { rootSettings, layout });
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        // Takes the list's current selection; a secondary change clears it, so SelectedMachine can
        // be null.
        SelectedMachine = machineList.FSelectedObject;
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        SelectedMachine = null;
    }
}
