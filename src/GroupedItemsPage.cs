/*
 * A settings page that, on save, trims triangles gathered in the scene's scale layer out of the
 * objects they came from and records each object's change as one undoable step. The constructor
 * builds the UI, subscribes to ChangedMessage so the auto-orienter title shows the current
 * triangle count, and refreshes the view. The keep-landscape checkbox chooses between editing the
 * object in place with the trimmed mesh and splitting that mesh into parts registered as new
 * objects. The arrange checkbox is made active only while keep-landscape is checked, and it keeps
 * just the largest part. Dispose re-registers plugin types, resets the cursor and mode, and
 * publishes default option flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class GroupedItemsPage : PersistentControl
{
    private LabelControl titleLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText1612(), null);
    private SelectionTool selectionTool;
    private INamedColorItem colorItem;
    private IFrameSettings frameSettings = AppStartup.Controls.CreateRuleSet(null);
    private CheckBoxInput optionCheckBox;
    private CheckBoxInput keepLandscapeCheckBox = AppStartup.Controls.CreateTextItem("sKeepLandscapeOrientation", LocalizedStrings.LocalizedText1523(), true, "");
    private CheckBoxInput arrangeItemsCheckBox = AppStartup.Controls.CreateTextItem("sArrangeItems", LocalizedStrings.ResourceText262(), true, "");
    private IOptionItem autoOrienterItem = AppStartup.Controls.CreateNamedItem("sAutoOrienter", "");

    public GroupedItemsPage(IToolItem host) : base(host, AppHost.GroupedItemsElement)
    {
        InitializeUI();
        // The subscription is keyed by this page's instance id, and each ChangedMessage rewrites
        // the auto-orienter title.
        MessageBus.GetInstance().Subscribe<ChangedMessage>(ShowItemCount, GetInstanceId());
        RefreshView();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();
        // SetValues receives two values of 50 before rows are applied in this order: a label, the
        // two checkboxes, then a label paired with the auto-orienter item.
        frameSettings.SetValues([50f, 50f]);
        frameSettings.ApplyValues([LocalizedStrings.LocalizedText1622()]);
        frameSettings.ApplyValues([keepLandscapeCheckBox]);
        frameSettings.ApplyValues([arrangeItemsCheckBox]);
        autoOrienterItem.Reset();
        frameSettings.ApplyValues([LocalizedStrings.LocalizedText2032500489(), autoOrienterItem]);
        titleLabel.SetGroupContent(frameSettings);
        // Only the group label and tableLayout go to the owner; the rule set reaches it as the
        // label's group content.
        Owner.AddItems(new IPersistable[] { titleLabel, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        // Toggling keep-landscape refreshes the view, which re-evaluates whether the arrange
        // checkbox is active.
        keepLandscapeCheckBox.AddCheckedChangedHandler(OnKeepLandscapeChanged);
    }

    protected void ShowItemCount(ChangedMessage message)
    {
        int num = AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangleCount();

        // With 12 from GetTriangleCount, the title reads "12_" followed by the localized text.
        autoOrienterItem.SetTitle($"{num}_{LocalizedStrings.LocalizedText2762()}");
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        // If TrySelectItem fails the method returns at once, skipping later groups, the
        // re-registration, the title reset, mode one and the flag publish.
        SelectionHelper.SetModeThree();

        // Triangles are grouped by the id of their source object, so five triangles from two
        // objects give two groups and two undo steps.
        foreach (IGrouping<Guid, Triangle6> grouping in AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().GroupBy((Triangle6 p) => p.GetId()))
        {
            if (grouping.Count() == 0)
            {
                continue;
            }
            ObjectGroup fsf = SceneState.stlObjects.FirstOrDefault((ObjectGroup p) => p.Id.Equals(grouping.Key));
            // Groups whose id matches no loaded object are skipped.
            if (fsf == null)
            {
                continue;
            }
            if (!SelectionHelper.TrySelectItem(fsf))
            {
                return;
            }
            CompositeGroup compositeGroup = new CompositeGroup();
            // Only the object's first mesh is used; the grouped triangles' layer values are
            // removed from a clone of it.
            MeshModel meshN = fsf.GetAllMeshes().First();
            var list = grouping.Select((Triangle6 p) => p.GetLayer()).ToList();
            MeshModel mesh = meshN.Clone();
            mesh.RemoveTriangles(list);
            mesh.FinishBuild(0, 100, false);

            if (keepLandscapeCheckBox.IsBoxChecked())
            {
                // Each split part becomes a new object named after the source label with a running
                // suffix, "_1", "_2" and so on, unless arrange is checked.
                List<MeshModel> meshs = mesh.SplitParts();
                int num2 = 0;
                if (arrangeItemsCheckBox.IsBoxChecked())
                {
                    // Only the part with the most triangles is kept, labelled with "_arranged";
                    // OrderByDescending is stable, so on a tie the earliest part wins.
                    MeshModel mesh2 = meshs.OrderByDescending((MeshModel p) =>
                    {
                        return p.GetTriangles().Length;
                    }).First<MeshModel>();
                    ObjectGroup fStl = new ObjectGroup(fsf.Label + "_arranged");
                    fStl.GetMeshes().Add(mesh2);
                    compositeGroup.AddChild(new ModelRegistrar(fStl));
                }
                else
                {
                    foreach (MeshModel item in meshs)
                    {
                        num2++;
                        ObjectGroup fStl2 = new ObjectGroup(fsf.Label + "_" + num2);
                        fStl2.GetMeshes().Add(item);
                        compositeGroup.AddChild(new ModelRegistrar(fStl2));
                    }
                }
                // StlListCommand for the source object joins the same group after the new objects.
                compositeGroup.AddChild(new StlListCommand(fsf));
            } else
            {
                // Without keep-landscape the source object is edited in place with the trimmed
                // clone.
                compositeGroup.AddChild(new ObjectEditCommand(fsf, mesh));
            }
            // All commands gathered for this object run together as one undo-history step.
            SceneState.undoHistory.RunStep(compositeGroup, false);
        }
        AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
        autoOrienterItem.SetTitle("");
        SelectionHelper.SetModeOne();

        // Six flags are published once every group is processed; Dispose publishes a
        // default-constructed OptionFlags instead.
        MessageBus.GetInstance().Publish<OptionFlags>(new(true, false, false, true, false, true));
    }

    protected override void RefreshView()
    {
        // The update is marshalled to the UI thread because RefreshView runs from the constructor
        // and from checkbox events.
        SelectionHelper.InvokeOnUiThread(UpdateArrangeEnabled);
    }

    public override void Dispose()
    {
        // Base disposal runs first, then plugin types are re-registered, the cursor bitmap cleared
        // and the scene mode set back to default.
        base.Dispose();
        AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
        AppStartup.GetMainWindow().SetCursorFromBitmap(null);
        AppStartup.GetMainWindow().SceneView.SetMode(CursorShape.Default);
        MessageBus.GetInstance().Publish<OptionFlags>(new());
    }

    protected override void SetSecondaryEnabled(bool active)
    {
        base.SetSecondaryEnabled(active);
        titleLabel.SetActive(active);
    }

    private void OnKeepLandscapeChanged(object sender, EventArgs e)
    {
        RefreshView();
    }

    private void UpdateArrangeEnabled()
    {
        // isCollapsed is true only while SetActive runs and returns to false afterwards.
        isCollapsed = true;
        arrangeItemsCheckBox.SetActive(keepLandscapeCheckBox.IsBoxChecked());
        isCollapsed = false;
    }
}
