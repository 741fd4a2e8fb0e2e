/*
 * Defines three toolbar commands, a small value holder, and a settings panel that converts
 * selected slice-curve documents to meshes. UdpUploadCommand uploads a job over UDP,
 * DiagnoseJobCommand opens a job diagnosis page, and IslandsViewCommand flips the global
 * ShowIslands flag and redraws the loaded models. SliceSettingsPanel reads its inputs into a
 * RemoveFacesSettings object and hands that to CommandRegistry.SliceCurvesToMesh. Its controls are
 * enabled only while at least one SLC, CLI or SVG document is selected, re-checked on every
 * ChangedEventArgs and ObjectBinding event. IdentifiedValue pairs an arbitrary object with a Guid
 * through plain getters and setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[ImageAttribute(SettingsPage.Slice, "\nWith this tool you can upload your slice job over the UDP Protocol to your printer. \nSupported printers are the ones that have the latest CTB (chitubox) boards that support network printing.", 0)]
internal sealed class UdpUploadCommand : CommandBase
{
    public UdpUploadCommand() : base(ResourceStrings.GetString(1582510804))
    {
        AssignLabel(ResourceStrings.GetString(1582452030));
        AssignTooltip(ResourceStrings.GetString(1582452007));
        AssignItemType(typeof(ShapeSampleDrawing));
        ToolbarOrder = (1037);
        AssignCategory(ResourceStrings2.ngt());
    }

    public override string Code()
    {
        return ResourceStrings2.nfw();
    }

    public override String GetDescriptionText()
    {
        return ResourceStrings2.nfx();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Triggered from the toolbar, no job file is known here, so null is passed on to the
        // upload dialog.
        RunUdpUpload(null);
    }

    public void RunUdpUpload(String jobFile)
    {
        // Machines without the UDP upload section get an error logged and no dialog, so no
        // discovery client is ever created for them.
        if (!AppSettings.GetSelectedMachine().SectionUdpUpload)
        {
            AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.liz());
            return;
        }

        using UdpDiscoveryClient frm = new UdpDiscoveryClient(AppSettings.GetSelectedMachine().UdpServerPort, AppSettings.GetSelectedMachine().UdpClientPort);
        // The discovery client is built from the selected machine's server and client ports and is
        // disposed when this method returns, so the ServicesPanel call must finish its use of it
        // before then.
        new ServicesPanel(AppStartup.dialogFactory.CreateBuffer(), AppStartup.dialogFactory.CreateDirectoryStore(ResourceStrings.GetString(1582377029), true), frm, jobFile).__na237b08343d77cf55d1a1ba0();
    }
}

[ImageAttribute(("Diagnose slice job"), SettingsPage.Job, "The diagnose feature gives you the ability to run a set of checks on your slice jobs. \r\nThis helps you to verify that slicing was successful and printing can be to.", 0)]
internal sealed class DiagnoseJobCommand : CommandBase
{
    public DiagnoseJobCommand() : base(ResourceStrings.GetString(1582493492))
    {
        AssignLabel(ResourceStrings.GetString(1582531749));
        // The label and the tooltip are read from the same resource id, so both show the same
        // text.
        AssignTooltip(ResourceStrings.GetString(1582531749));
        IsLocked(true);
        AssignItemType(typeof(GenericItem));
        AssignCategory(ResourceStrings2.lps());
    }

    public override string Code()
    {
        return ResourceStrings2.kzn();
    }

    public override String GetDescriptionText()
    {
        return ResourceStrings2.kzo();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The diagnose page is only opened when peh reports true for JobDiagnosisPage.
        if (AppHost.ajpy().peh<JobDiagnosisPage>())
        {
            ISceneNode s = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582531749), false);
            JobDiagnosisPage page = new JobDiagnosisPage(s);
            ActivateEntry(page, s);
        }
    }
}

[ImageAttribute(SettingsPage.View, "Islands can cause failed parts. The draw island command shows the islands in your view when you orient the model. Consider adding extra drainage holes or a different orientation.", 0)]
internal sealed class IslandsViewCommand : CommandBase2
{
    public IslandsViewCommand() : base(ResourceStrings.GetString(1582374061))
    {
        AssignLabel(ResourceStrings.GetString(1582534569));
        AssignTooltip(ResourceStrings.GetString(1582442730));
        AssignItemType(typeof(IslandsIcon));
        // Called here so the preview icon, item type and visibility match the stored ShowIslands
        // value before the command is first shown.
        Reset();
        ToolbarOrder = (1037);
    }

    public override string Code()
    {
        return ResourceStrings2.mta();
    }

    public override String GetDescriptionText()
    {
        return ResourceStrings2.mtb();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The flag is flipped before Reset and the redraw, so both of those read the new value.
        AppSettings.GetAppSettings().ShowIslands = !AppSettings.GetAppSettings().ShowIslands;
        Reset();
        // Every loaded model re-renders its shadow, not only the selected ones, so the island
        // display follows the flag everywhere.
        foreach (RenderContext stls in AppSettings.LoadedModels)
        {
            stls.RenderShadow();
        }

        EventBus.Instance().Send<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    /// <summary>
    /// Derives all visual state from ShowIslands: when false, the hidden-islands icon is used for
    /// both the preview image and the item type, and SetIsVisible gets false; when true, the
    /// islands icon is used and SetIsVisible gets true.
    /// </summary>
    public override void Reset()
    {
        SKBitmap img;
        if (!AppSettings.GetAppSettings().ShowIslands)
        {
            img = TypeHelper.GetIcon(typeof(IslandsHiddenIcon), null);
        }
        else
        {
            img = TypeHelper.GetIcon(typeof(IslandsIcon), null);
        }

        SetPreviewImage(img);
        Type t = !AppSettings.GetAppSettings().ShowIslands ? typeof(IslandsHiddenIcon) : typeof(IslandsIcon);
        AssignItemType(t);
        SetIsVisible(AppSettings.GetAppSettings().ShowIslands);
    }
}

internal sealed class IdentifiedValue
{
    private Guid itemId;
    private object itemValue;

    /// <summary>
    /// The id is optional, so a caller that passes only a value gets default(Guid) as its id.
    /// </summary>
    public IdentifiedValue(object value, Guid id = default(Guid))
    {
        SetItemId(id);
        SetItemValue(value);
    }

    public Guid GetItemId()
    {
        return itemId;
    }

    public void SetItemId(Guid id)
    {
        itemId = id;
    }

    public object GetItemValue()
    {
        return itemValue;
    }

    public void SetItemValue(object value)
    {
        itemValue = value;
    }
}

internal sealed class SliceSettingsPanel : IPresenter
{
    private INamedItem section;
    private IDisplaySettings settingsGrid;
    private IColorItem colorOption;
    private IFloatItem xyResolution;
    private IImageToggle reduceMesh;
    private IScalableItem reducePercent;
    private IImageToggle keepSliceCurves;

    /// <summary>
    /// LoadSettings runs before the two subscriptions, and RefreshPanel runs last, so the enabled
    /// state is set once from the current selection without waiting for an event.
    /// </summary>
    public SliceSettingsPanel(ISceneNode node) : base(node, ResourceStrings2.mvu(), typeof(GuideOverlay))
    {
        LoadSettings();
        EventBus.Instance().AddSubscription<ChangedEventArgs>(new Action<ChangedEventArgs>(OnChanged), GetSubscriberId());
        EventBus.Instance().AddSubscription<ObjectBinding>(new Action<ObjectBinding>(OnBindingChanged), GetSubscriberId());
        RefreshPanel();
    }

    protected override void BuildControls()
    {
        LayOutControlRow(true);
        section = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mvu(), null);
        settingsGrid = AppHost.ControlToolkit.CreateSelectableItem(null);
        colorOption = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mvv());
        xyResolution = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582391611), 0.1f, 0.05f, 1f, 0.01f, ResourceStrings.GetString(1582504287));
        reduceMesh = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582391588), ResourceStrings2.mlp(), true);
        reducePercent = AppHost.ControlToolkit.CreateNumericUpDown(ResourceStrings.GetString(1582391767), 70, 0, 95, 1, ResourceStrings.GetString(1582507575));
        keepSliceCurves = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582391751), ResourceStrings2.lsa(), false);
        settingsGrid.SetPalette(new float[]{40f, 60f});
        // The grid rows follow this order: colour label, XY resolution with its caption,
        // reduce-mesh toggle, reduce percentage with its caption, and keep-slice-curves toggle.
        settingsGrid.SetOptions(new object[]{colorOption});
        settingsGrid.SetOptions(new object[]{ResourceStrings2.nkr(), xyResolution});
        settingsGrid.SetOptions(new object[]{reduceMesh});
        settingsGrid.SetOptions(new object[]{ResourceStrings2.mlm(), reducePercent});
        settingsGrid.SetOptions(new object[]{keepSliceCurves});
        section.AddChild(settingsGrid);
        // The settings section and the control row are attached together to the root node, in that
        // order.
        RootNode.AddChildren(new IPropertyBag[]{section, ControlRow});
    }

    protected override void InitializeContent()
    {
        base.InitializeContent();
    }

    private void OnChanged(ChangedEventArgs e)
    {
        // Any change event triggers the same selection-based refresh, whatever the event carries.
        RefreshPanel();
    }

    private void OnBindingChanged(ObjectBinding binding)
    {
        // IsFillingControls is set while the enabled state is being updated, so binding events raised by that
        // update return here instead of starting another refresh.
        if (IsFillingControls)
        {
            return;
        }

        RefreshPanel();
    }

    protected override void StartSliceJob(object sender, EventArgs e)
    {
        // The same handler either starts a job or, when ggg is set, cancels the running one.
        if (!ggg)
        {
            RemoveFacesSettings c = new RemoveFacesSettings();
            c.ReducePct = reducePercent.Level();
            c.XyResolution = xyResolution.Ratio();
            c.KeepSliceCurves = keepSliceCurves.IsChecked();
            c.ReduceMesh = reduceMesh.IsChecked();
            // Only selected slice-curve documents are sent; for example, with one SLC and one STL
            // model selected, the list holds just the SLC model.
            c.TargetModels = GetSelectedModels();
            // BeginJob runs before the conversion starts; if the conversion does not report
            // BackgroundWorkStarted, FinishJob(null) undoes it at once and OnJobFinished is never
            // involved.
            BeginJob();
            if (CommandRegistry.SliceCurvesToMesh.StartConversion(new LogCallback(ReportJobProgress), new CommandCallback(OnJobFinished), c) != CommandResult.BackgroundWorkStarted)
            {
                FinishJob(null);
                return;
            }
        }
        else
        {
            CancelJob();
        }
    }

    /// <summary>
    /// The success flag and result are not read here; only the message is shown, on the UI thread,
    /// before the job is finished through the base class.
    /// </summary>
    private void OnJobFinished(bool success, object result, string message)
    {
        Profiler.RunOnUiThread(() =>
        {
            AppSettings.GetActiveView().ShowResultMessage(message);
            base.FinishJob(null);
        });
    }

    private List<RenderContext> GetSelectedModels()
    {
        // Only selected SLC, CLI or SVG documents (the slice curves, as the split, join and compact
        // commands take them) count; any other kind is left out even when selected.
        return AppSettings.LoadedModels.Where(s => s.IsMarked()).Where(s => s.GetMode() == ItemKind3.Slc || s.GetMode() == ItemKind3.Cli || s.GetMode() == ItemKind3.Svg).ToList();
    }

    protected override void RefreshPanel()
    {
        // The refresh is skipped entirely whenever GetActiveView() returns a non-null value.
        if (AppSettings.GetActiveView() != null)
        {
            return;
        }

        IsFillingControls = true;
        // For example, two selected SVG documents give a count of 2 and enable the panel, while a
        // selection made up only of other model kinds gives 0 and disables it.
        int count = GetSelectedModels().Count;
        SetEnabledState(count > 0);
        IsFillingControls = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void SetEnabledState(bool enabled)
    {
        base.SetEnabledState(enabled);
        // The base state is set first, then the settings section is switched to match, so its
        // inputs follow the panel's enabled state.
        section.IsActive(enabled);
    }
}
