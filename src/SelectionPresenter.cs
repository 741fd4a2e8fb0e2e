using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// The shell copy of supports (CopySupportsCommand) in the window, as the scene layer's SupportEditor: a click on a shell of a
/// part picks the shell to copy from, a click on another shell forces that one, clicks on the part's supports pick the supports
/// to copy. Apply matches the part's shells against the picked one (OrientationOptimizer) and copies the picked supports onto
/// each match (AcceptCommand), as one undo step.
/// </summary>
internal sealed class SelectionPresenter : SettingsPanelBase
{
    private RenderContext currentPart;
    // Shell id per face of the part's first mesh and the shell count, with the world vertices taken in the same pass.
    private int[] shellIds;
    private int shellCount = -1;
    private Vector3[] vertices;
    private int selectedShellId = -1;
    private int forcedShellId = -1;
    private List<Bendable> selectedSupports = new List<Bendable>();
    private INamedItem titleItem;
    private IDisplaySettings displaySettings;
    private IToggleItem selectionInfo;
    private IFloatItem distanceSlider;
    private IPropertyBag2 modeCombo;
    private IToggleItem supportInfo;
    private IImageToggle splitOption;

    public SelectionPresenter(ISceneNode node) : base(node, LocalizedStrings.LocalizedText2553(), typeof(PresenterBase))
    {
        LoadSettings();
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnShellPicked, GetInstanceId());
        EventBus.Instance().Subscribe<PointPickedEvent>(OnSupportPicked, GetInstanceId());
        UpdateView();
    }

    protected override void BuildControls()
    {
        BuildFullLayout();
        titleItem = AppHost.ControlToolkit.CreateContainer(GetName(), null);
        displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        selectionInfo = AppHost.ControlToolkit.CreateKeyValue(EncodedStringTable.LookupString(-2032600365), LocalizedStrings.NoHoleSelectedText());
        distanceSlider = AppHost.ControlToolkit.CreateUnitInput(EncodedStringTable.LookupString(-2032600819), 1f, 0f, 100f, 1f, EncodedStringTable.LookupString(-2032502504));
        modeCombo = AppHost.ControlToolkit.CreatePercentRange(EncodedStringTable.LookupString(-2032600802), 1, 0, 2, 1, EncodedStringTable.LookupString(-2032513267), false);
        supportInfo = AppHost.ControlToolkit.CreateKeyValue(EncodedStringTable.LookupString(-2032600723), LocalizedStrings.LocalizedText0662());
        splitOption = AppHost.ControlToolkit.CreateTextItem(EncodedStringTable.LookupString(-2032615145), LocalizedStrings.SplitOptionText(), true);
        displaySettings.SetPalette(new float[] { 100f });
        foreach (object item in new object[] { selectionInfo, modeCombo, distanceSlider, supportInfo, splitOption })
            displaySettings.SetOptions(new object[] { item });
        titleItem.AddChild(displaySettings);
        RootNode.AddChildren(new IPropertyBag[] { titleItem, ControlRow });
    }

    private void OnShellPicked(DocumentLoadedArgs e)
    {
        // Clicks are ignored while a job runs.
        if (ggg) return;

        if (currentPart != e.Model)
        {
            ClearSelection();
            currentPart = e.Model;
        }

        int shellId = GetShellId(e.Id);

        // The first click picks the shell to copy from, a click on it again clears the picks; a click on another shell forces
        // that shell (a second click on it lets it go).
        if (selectedShellId == -1)
        {
            selectedShellId = shellId;
        }
        else if (shellId == selectedShellId)
        {
            ClearSelection();
        }
        else
        {
            forcedShellId = shellId == forcedShellId ? -1 : shellId;
        }

        UpdateView();
    }

    private int GetShellId(int faceIndex)
    {
        if (shellIds == null)
        {
            Mesh mesh = currentPart.GetMeshList().First();
            Tuple<int[], int> components = ((FaceMesh)mesh).LabelComponents(null);
            shellIds = components.Item1;
            shellCount = components.Item2;
            vertices = mesh.GetWorldVertices();
        }

        return shellIds[faceIndex];
    }

    private void OnSupportPicked(PointPickedEvent e)
    {
        if (ggg) return;

        // Only supports of the part whose shell is picked are taken.
        if (!(e.owner is Bendable support) || e.store != currentPart) return;

        // Picking a picked support lets it go, picking another adds it.
        if (selectedSupports.Contains(support))
        {
            support.Deselect(0u);
            selectedSupports.Remove(support);
        }
        else
        {
            selectedSupports.Add(support);
        }

        foreach (Bendable item in selectedSupports)
        {
            item.Select(0u);
        }

        UpdateView();
    }

    private bool CanApply() => currentPart != null && selectedShellId != -1 && selectedSupports.Count > 0;

    protected override void UpdateView()
    {
        if (selectedShellId != -1)
            selectionInfo.SetText(EncodedStringTable.LookupString(-2032615135) + LocalizedStrings.LocalizedText0063() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762());
        else
            selectionInfo.SetText(LocalizedStrings.NoHoleSelectedText());

        if (selectedSupports.Count == 0)
            supportInfo.SetText(LocalizedStrings.LocalizedText0662());
        else
            supportInfo.SetText(EncodedStringTable.LookupString(-2032615135) + LocalizedStrings.LocalizedText2043() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762());

        if (!ggg) SetSecondaryControlEnabled(CanApply());
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        if (ggg == false)
        {
            if (!CanApply()) return;
            // The shells are matched first; the copy runs when the match is done.
            AppSettings.SetActiveView(new OrientationOptimizer(new LogCallback(ReportProgress), new CommandCallback(OnShellsMatched), (AngleSet)modeCombo.GetFirstIndex(), currentPart, vertices, distanceSlider.Ratio(), selectedShellId, shellIds, shellCount, forcedShellId));
            ShowProgress();
            AppSettings.GetActiveView().Run(false);
        }
        else
        {
            Cancel();
        }
    }

    private void OnShellsMatched(bool cancelled, object result, string message) => Profiler.RunOnUiThread(() =>
    {
        AppSettings.GetActiveView().PublishCommands(message);
        if (cancelled || !string.IsNullOrEmpty(message))
        {
            AppSettings.SetActiveView(null);
            EndOperation(null);
            return;
        }
        // The shell copied from is among the results, not taken.
        List<ItemRecord> records = ((List<ItemRecord>)result).Where(r => r.IsAccepted).ToList();
        AppSettings.SetActiveView(new AcceptCommand(new LogCallback(ReportProgress), new CommandCallback(OnSupportsCopied), currentPart, selectedSupports.ToList(), records, splitOption.IsChecked()));
        AppSettings.GetActiveView().Run(false);
    });

    private void OnSupportsCopied(bool cancelled, object result, string message) => Profiler.RunOnUiThread(() =>
    {
        AppSettings.GetActiveView().PublishCommands(message);
        // The copies go on the undo stack as one step, only when the run was not cancelled and no message came back.
        if (!cancelled && string.IsNullOrEmpty(message)) AppSettings.UndoStack.AddStep((SupportBatch)result, false);
        // The job is let go and the picks cleared whatever the outcome, so clicks are taken again.
        AppSettings.SetActiveView(null);
        ClearSelection();
        EndOperation(null);
    });

    private void ClearSelection()
    {
        currentPart = null;
        shellIds = null;
        shellCount = -1;
        vertices = null;
        selectedShellId = -1;
        forcedShellId = -1;
        foreach (Bendable item in selectedSupports)
        {
            item.Deselect(0u);
        }
        selectedSupports.Clear();
    }

    public override void Dispose()
    {
        base.Dispose();
        ClearSelection();
    }
}
