/*
 * Places copies of the selected objects on a grid and shows a preview before committing them. The
 * grid is either derived from a total count or set through per-axis counts. Editing the total
 * derives the grid, editing grid counts derives the total, and both paths end in RefreshState,
 * which redraws the preview and publishes a change message. IsUpdating is set around each
 * programmatic write so the handlers do not feed back into each other. Apply walks the same cell
 * order as the preview and adds all copies to the scene in one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;

internal sealed class ChartSimulationPage : SettingsPanelBase
{
    private INamedItem countGroup;
    private IDisplaySettings countTable;
    private IColorItem countLabel;
    private IFloatItem countInput;
    private IntegerInput modeInput;
    private IImageToggle linkedCopyToggle;
    private INamedItem gridGroup;
    private IDisplaySettings gridTable;
    private IColorItem countHeader;
    private IColorItem spacingHeader;
    private IFloatItem countX;
    private IFloatItem countY;
    private IFloatItem countZ;
    private IFloatItem spacingX;
    private IFloatItem spacingY;
    private IFloatItem spacingZ;

    public ChartSimulationPage(ISceneNode parent)
        : base(parent, CommandRegistry.ArrayCommand)
    {
        // Settings are loaded before subscribing and before the first RefreshState, so the first
        // preview uses the restored values.
        LoadSettings();
        EventBus.Get().Subscribe<ChangedEventArgs>(OnChanged, GetInstanceId());
        RefreshState();
    }

    protected override void BuildControls()
    {
        BuildFullLayout();

        countGroup = AppHost.Factory.CreateGroup(ResourceStrings2.ArrayTitle(), null);
        countTable = AppHost.Factory.CreateTable(null);
        countLabel = AppHost.Factory.CreateLabel(ResourceStrings2.CountLabel());
        countInput = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388266), 2f, 1f, 1000f, 1f, ResourceStrings.GetString(1582502986));
        modeInput = AppHost.Factory.CreateChoice(ResourceStrings.GetString(1582388446), null, new List<string> { ResourceStrings2.ModeAutomatic(), ResourceStrings2.Grid() }, null);
        linkedCopyToggle = AppHost.Factory.CreateToggle(ResourceStrings.GetString(1582388426), ResourceStrings2.LinkedCopy(), false);
        linkedCopyToggle.Tag(ResourceStrings2.LinkedCopyHint());

        countTable.SetPalette(new float[] { 70f, 30f });
        countTable.SetOptions(new object[] { countLabel, countInput });
        countTable.SetOptions(new object[] { modeInput });
        countTable.SetOptions(new object[] { linkedCopyToggle });

        gridGroup = AppHost.Factory.CreateGroup(ResourceStrings2.Grid(), null);
        gridTable = AppHost.Factory.CreateTable(null);
        countHeader = AppHost.Factory.CreateLabel(ResourceStrings2.CountHeader());
        spacingHeader = AppHost.Factory.CreateLabel(ResourceStrings2.SpacingHeader());

        // Grid counts run from 1 to 1000 in whole steps, and their defaults 2, 1 and 1 multiply to
        // the total count's default of 2.
        countX = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388469), 2f, 1f, 1000f, 1f, ResourceStrings.GetString(1582384996));
        countY = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388456), 1f, 1f, 1000f, 1f, ResourceStrings.GetString(1582384924));
        countZ = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388383), 1f, 1f, 1000f, 1f, ResourceStrings.GetString(1582384916));
        countX.Precision(0);
        countY.Precision(0);
        countZ.Precision(0);
        countInput.Precision(0);

        // Spacing may be negative down to -1000, which makes the step per cell smaller than the
        // selection's size, so copies can overlap.
        spacingX = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388370), 3f, -1000f, 1000f, 0.1f, ResourceStrings.GetString(1582504287));
        spacingY = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388353), 3f, -1000f, 1000f, 0.1f, ResourceStrings.GetString(1582504287));
        spacingZ = AppHost.Factory.CreateNumeric(ResourceStrings.GetString(1582388404), 3f, -1000f, 1000f, 0.1f, ResourceStrings.GetString(1582504287));

        gridTable.SetPalette(new float[] { 35f, 35f, 30f });
        // Each grid row starts with an empty label so the count and spacing columns line up under
        // their headers.
        gridTable.SetOptions(new object[] { AppHost.Factory.CreateLabel(string.Empty), countHeader, spacingHeader });
        gridTable.SetOptions(new object[] { AppHost.Factory.CreateLabel(string.Empty), countX, spacingX });
        gridTable.SetOptions(new object[] { AppHost.Factory.CreateLabel(string.Empty), countY, spacingY });
        gridTable.SetOptions(new object[] { AppHost.Factory.CreateLabel(string.Empty), countZ, spacingZ });

        countGroup.AddChild(countTable);
        gridGroup.AddChild(gridTable);
        ContentRoot.AddChildren(new IPropertyBag[] { countGroup, gridGroup, ActionBar });
    }

    protected override void OnLoaded()
    {
        countInput.AddScaleChangedHandler(OnCountChanged);
        // The mode choice shares OnGridChanged, so switching modes also recomputes the total and
        // refreshes the preview.
        modeInput.AddValueChangedHandler(OnGridChanged);
        countX.AddScaleChangedHandler(OnGridChanged);
        countY.AddScaleChangedHandler(OnGridChanged);
        countZ.AddScaleChangedHandler(OnGridChanged);
        spacingX.AddScaleChangedHandler(OnGridChanged);
        spacingY.AddScaleChangedHandler(OnGridChanged);
        spacingZ.AddScaleChangedHandler(OnGridChanged);
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        Apply();
    }

    private void OnCountChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;

        // Columns and rows grow in turn, columns first, until their product reaches the count. For
        // 5 the loop passes through 1×0, 1×1, 2×1, 2×2 and 3×2, giving a 3 by 2 by 1 grid. A count
        // of 1 stops at 1 by 1.
        int step = 0;
        int columns = 0;
        int rows = 0;
        while (columns * rows < countInput.Ratio())
        {
            if (step % 2 == 0)
                columns++;
            else
                rows++;
            step++;
        }

        // Without IsUpdating, each of these writes would fire OnGridChanged and replace a count of
        // 5 with the grid product 6.
        IsUpdating = true;
        countX.Ratio(columns);
        countY.Ratio(rows);
        countZ.Ratio(1f);
        IsUpdating = false;
        RefreshState();
    }

    private void OnGridChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;

        IsUpdating = true;
        // Each axis is truncated to an integer before multiplying, matching how the preview and
        // Apply loops read the counts.
        countInput.Ratio((int)countX.Ratio() * (int)countY.Ratio() * (int)countZ.Ratio());
        IsUpdating = false;
        RefreshState();
    }

    private void OnChanged(ChangedEventArgs args)
    {
        RefreshState();
    }

    protected override void RefreshState()
    {
        // IsUpdating stays set while controls change here, so any handlers these changes trigger
        // return early.
        IsUpdating = true;
        SetSecondaryControlEnabled(AppSettings.SelectedCount() > 0);
        // This runs after the enable call, which also activates gridGroup, so the grid controls
        // end up active only when the second mode choice is selected.
        gridGroup.IsActive(modeInput.SelectedIndex() == 1);
        UpdatePreview();
        IsUpdating = false;
        // The change message is published only after IsUpdating has been cleared.
        EventBus.Get().Publish(new ChangedMessage());
    }

    private void UpdatePreview()
    {
        // The preview is cleared first, so a count below 2 leaves it empty.
        AppHost.GetView().Preview.Clear(true);
        if ((int)countInput.Ratio() < 2)
            return;

        // The cell step on each axis is the bounding size of the whole selection plus that axis's
        // spacing.
        Vector3 size = new BoundingBox(AppSettings.SelectedObjects(), true).Size();
        float stepX = size.X + spacingX.Ratio();
        float stepY = size.Y + spacingY.Ratio();
        float stepZ = size.Z + spacingZ.Ratio();

        int placed = 0;
        int previewCount = AppSettings.SelectedObjects().Count * (int)countInput.Ratio();
        // Cells are visited with x fastest, then y, then z. Cell 0,0,0 is the original position
        // and is skipped, and at most count minus 1 cells get copies. With a count of 5 on a 3 by
        // 2 grid, the last cell (x 2, y 1) stays empty.
        for (int z = 0; z < (int)countZ.Ratio(); z++)
        {
            for (int y = 0; y < (int)countY.Ratio(); y++)
            {
                for (int x = 0; x < (int)countX.Ratio(); x++)
                {
                    if (placed < (int)countInput.Ratio() - 1 && x + y + z > 0)
                    {
                        foreach (RenderContext source in AppSettings.SelectedObjects())
                        {
                            Vector3 offset = new Vector3(stepX * x, stepY * y, stepZ * z);
                            Mesh mesh = source.Meshes().First();
                            // Above 10 previewed objects (selection size times count), each copy
                            // is drawn as its bounds box instead of its first mesh plus its
                            // support meshes.
                            if (previewCount > 10)
                            {
                                BoundingBox box = new BoundingBox(source.Bounds().GetMin(), source.Bounds().GetMax());
                                box.Translate(offset);
                                AppHost.GetView().Preview.AddBox(box);
                            }
                            else
                            {
                                AppHost.GetView().Preview.AddMesh(mesh, Matrix4.CreateTranslation(offset), null, 0.5f);
                                foreach (Mesh support in source.SupportMeshes())
                                    AppHost.GetView().Preview.AddMesh(support, Matrix4.CreateTranslation(offset), null, 0.5f);
                            }
                        }
                        placed++;
                    }
                }
            }
        }
    }

    private void Apply()
    {
        if (countInput.Ratio() < 2f)
        {
            AppHost.Notifications().Warn(ResourceStrings2.CountTooLow());
            return;
        }

        // Stacking above one layer is refused when any selected object has supports.
        if ((int)countZ.Ratio() > 1)
        {
            List<RenderContext> selected = AppSettings.SelectedObjects();
            if (selected.Count(stl => stl.HasSupports()) > 0)
            {
                AppHost.Notifications().Warn(ResourceStrings2.StackedSupportsWarning());
                return;
            }
        }

        Profiler.Begin();

        Vector3 size = new BoundingBox(AppSettings.SelectedObjects(), true).Size();
        float stepX = size.X + spacingX.Ratio();
        float stepY = size.Y + spacingY.Ratio();
        float stepZ = size.Z + spacingZ.Ratio();

        int placed = 0;
        SupportBatch batch = new SupportBatch();
        // Uses the same traversal and copy limit as UpdatePreview, so committed copies land where
        // the preview showed them.
        for (int z = 0; z < (int)countZ.Ratio(); z++)
        {
            for (int y = 0; y < (int)countY.Ratio(); y++)
            {
                for (int x = 0; x < (int)countX.Ratio(); x++)
                {
                    if (placed < (int)countInput.Ratio() - 1 && x + y + z > 0)
                    {
                        foreach (RenderContext source in AppSettings.SelectedObjects())
                        {
                            // A linked copy stores the source together with its offset; otherwise
                            // the object is cloned and the clone itself is translated.
                            if (linkedCopyToggle.IsChecked())
                            {
                                FLinkedCopy link = new FLinkedCopy(source, new Vector3(stepX * x, stepY * y, stepZ * z));
                                batch.Add(new LinkedCopyWrapper(link));
                            }
                            else
                            {
                                RenderContext copy = source.Clone();
                                copy.Translate(stepX * x, stepY * y, stepZ * z);
                                batch.Add(new StlItemHolder(copy));
                            }
                        }
                        placed++;
                    }
                }
            }
        }

        // All copies enter the scene together, in a single batch added after the loops finish.
        AppSettings.Scene.AddBatch(batch, false);
        Profiler.End();
        AppHost.log.Refresh(new EventArgs());
        RefreshState();
    }

    public override void Dispose()
    {
        base.Dispose();
        // Clearing the preview here keeps its copies from staying in the view after the page is
        // disposed.
        AppHost.GetView().Preview.Clear(true);
        EventBus.Get().Publish(new ChangedMessage());
    }

    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        // Both groups follow the enable state; RefreshState then overrides the grid group
        // according to the mode.
        base.SetSecondaryControlEnabled(enabled);
        countGroup.IsActive(enabled);
        gridGroup.IsActive(enabled);
    }
}
