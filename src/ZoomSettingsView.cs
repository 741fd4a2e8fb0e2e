/*
 * Offers a zoom choice for the view: a list of fixed percentages plus a final custom entry that
 * turns on a slider. Picking an entry or moving the slider refits the perspective camera to the
 * value from GetZoom. Build runs in the constructor because it creates the selector that the
 * handlers read.
 */
using System;
using System.Collections.Generic;

internal sealed class ZoomSettingsView : PanelBase
{
    private ExportModeSource zoomSelector;
    private LabelControl label = AppStartup.notifier.CreateGroup(string.Empty, null);
    private IFrameSettings frame = AppStartup.notifier.CreateRuleSet(null);
    private IFloatSettings customZoom = AppStartup.notifier.CreateSlider(EncodedStringTable.LookupString(-2032622835), 10f, 10f, 600f, 1f, EncodedStringTable.LookupString(-2032502504), string.Empty);
    /// <summary>
    /// The final -1 marks the custom entry. It must stay last, because GetZoom and OnZoomSelected
    /// treat the last index as custom.
    /// </summary>
    private List<int> zoomLevels = new List<int>() { 400, 200, 100, 75, 50, -1 };

    public ZoomSettingsView(IPrintMachine machine) : base(machine, LocalizedStrings.ResourceText2052(), true, true, false)
    {
        machine.SetChecked(false);
        Build();
    }

    private void Build()
    {
        BuildButtons(true);
        frame.SetValues(new float[] { 100f });
        List<string> names = new List<string>();
        // Non-positive levels get the localized custom label instead of a number, so the list
        // reads 400, 200, 100, 75, 50 and then the custom text.
        foreach (int level in zoomLevels)
        {
            if (level > 0)
            {
                names.Add(level.ToString());
            }
            else
            {
                names.Add(LocalizedStrings.LocalizedText2032495607());
            }
        }
        zoomSelector = AppStartup.notifier.CreateImageList(EncodedStringTable.LookupString(-2032622823), new EventHandler(OnZoomSelected), names, null);
        // The slider starts inactive and is switched on only when the custom entry is chosen.
        customZoom.SetActive(false);
        customZoom.AddChanged(new EventHandler(OnCustomZoomChanged));
        frame.ApplyValues(new object[] { zoomSelector });
        frame.ApplyValues(new object[] { customZoom });
        label.SetGroupContent(frame);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { label, PreviewControl });
    }

    private void OnCustomZoomChanged(object sender, EventArgs e)
    {
        AppHost.lpj.FitPerspectiveCamera(GetZoom());
    }

    private void OnZoomSelected(object sender, EventArgs e)
    {
        customZoom.SetActive(zoomSelector.GetChosenIndex() == zoomLevels.Count - 1);
        AppHost.lpj.FitPerspectiveCamera(GetZoom());
    }

    private int GetZoom()
    {
        // The custom entry reads the slider and truncates it to an int. Any other index maps
        // straight to the list; for example, index 1 gives 200.
        if (zoomSelector.GetChosenIndex() == zoomLevels.Count - 1)
        {
            return (int)customZoom.GetWidth();
        }
        return zoomLevels[zoomSelector.GetChosenIndex()];
    }

    /// <summary>
    /// Entering and leaving the panel do nothing.
    /// </summary>
    protected override void OnEnter(object sender, EventArgs e)
    {
    }

    protected override void OnLeave(object sender, EventArgs e)
    {
    }
}
