/*
 * A panel that collects z-bleed parameters and turns them into one undoable group of placement
 * commands. The user can pick triangles through a temporary selection tool. The confirm and cancel
 * callbacks coordinate through selectionConfirmed and previousSelection. RefreshView writes the
 * shared SceneState flags (ppa, isPickPass) and the shader offset and spacing from the current
 * control values. On save, picked triangles are grouped by object id, one PlacementCommand is
 * built per object, and all of them are run as a single undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class ParameterPage : PersistentControl
{
    private LabelControl headerLabel;
    private IFrameSettings headerFrame;
    private INamedColorItem primaryColorItem;
    private INamedColorItem secondaryColorItem;
    private IFloatSettings firstValueInput;
    private IFloatSettings spacingInput;
    private CheckBoxInput offsetCheckBox;
    private IFloatSettings offsetInput;
    private IFloatSettings extraValueInput;
    private LabelControl footerLabel;
    private IFrameSettings footerFrame;
    private IItemSelector<Triangle6> triangleSelector;
    /// <summary>
    /// Set by the confirm callback. If the cancel callback runs afterwards, it only clears this
    /// flag and does not restore previousSelection.
    /// </summary>
    private bool selectionConfirmed;
    /// <summary>
    /// Slice items captured when a selection tool starts. They are restored if the tool is
    /// cancelled without a confirmation.
    /// </summary>
    private List<Triangle6> previousSelection = new List<Triangle6>();

    public ParameterPage(IToolItem a)
        : base(a, AppHost.ltp)
    {
        InitializeUI();
        // Every ChangedMessage2 triggers a full refresh. Both subscriptions are keyed by this
        // instance's id.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate (ChangedMessage2 d)
        {
            RefreshView();
        }, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ChangedMessage>(HandleSettingsChanged, GetInstanceId());
        RefreshView();
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();
        // A fresh PrintProfile supplies the starting value of each control, so the panel opens at
        // the profile's z-bleed values.
        FCore.pelleria.PrintProfile defaults = new FCore.pelleria.PrintProfile();
        headerLabel = AppStartup.Controls.CreateGroup(GetCaption(), null);
        headerFrame = AppStartup.Controls.CreateRuleSet(null);
        triangleSelector = AppStartup.Controls.CreateTypedItem<Triangle6>(nameof(triangleSelector), string.Empty);
        // The correction and the bottom margin in the ranges of the other layer's z-bleed panel (MeasurementPanel).
        firstValueInput = AppStartup.Controls.CreateSlider(nameof(firstValueInput), defaults.ZBleedCorrection, 0f, 5f, 0.01f, "mm");
        offsetCheckBox = AppStartup.Controls.CreateCheckBox(nameof(offsetCheckBox), nameof(offsetCheckBox), defaults.ZBleedIgnoreBottom);
        offsetInput = AppStartup.Controls.CreateSlider(nameof(offsetInput), defaults.ZBleedBottomVerticesMargin, -5f, 100f, 0.001f, "mm");
        spacingInput = AppStartup.Controls.CreateSlider(nameof(spacingInput), defaults.ZBleedMaxZNormal, -1f, 1f, 0.01f);
        extraValueInput = AppStartup.Controls.CreateSlider(nameof(extraValueInput), defaults.ZBleedMinSurface, 0f, 100f, 0.1f, "mm2");
        // A single value of 100 is set before the six controls are applied one per call, in the
        // order they are listed here.
        headerFrame.SetValues(new float[] { 100f });
        headerFrame.ApplyValues(new object[] { triangleSelector });
        headerFrame.ApplyValues(new object[] { firstValueInput });
        headerFrame.ApplyValues(new object[] { offsetCheckBox });
        headerFrame.ApplyValues(new object[] { offsetInput });
        headerFrame.ApplyValues(new object[] { spacingInput });
        headerFrame.ApplyValues(new object[] { extraValueInput });
        headerLabel.SetGroupContent(headerFrame);
        Owner.AddItems(new IPersistable[] { headerLabel, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        // Only these three controls refresh the view, because RefreshView copies the offset and
        // spacing values into SceneState.
        offsetCheckBox.AddCheckedChangedHandler(OnValueChanged);
        offsetInput.AddChanged(OnValueChanged);
        spacingInput.AddChanged(OnValueChanged);
        triangleSelector.AddConfirmedHandler(OnSelectClicked);
        triangleSelector.AddUnlockedHandler(OnEnterClicked);
        triangleSelector.AddCancelledHandler(OnResetToolClicked);
        triangleSelector.AddClearedHandler(OnRefreshClicked);
    }

    private void OnResetToolClicked(object a, EventArgs d)
    {
        SceneState.SetTool(new EmptyCommand(), true);
    }

    private void OnEnterClicked(object a, EventArgs d)
    {
        SceneState.activeMode.RunEnterAction();
    }

    private void OnRefreshClicked(object a, EventArgs d)
    {
        AppStartup.GetMainWindow().SceneView.ClearSliceItems();
        RefreshView();
    }

    private void OnSelectClicked(object a, EventArgs d)
    {
        // The second argument runs on cancel and the delegate runs on confirm. On confirm, the
        // triangles gathered in scaleLayer become the selector's items and are shown as slice
        // items only if there is at least one. The tool is then reset and the selector unlocked.
        SelectionTool tool = new SelectionTool(DialogMode.px, OnSelectionCancelled, delegate
        {
            selectionConfirmed = true;
            triangleSelector.SetItems(AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().ToList());
            if (triangleSelector.GetItems().Count > 0)
            {
                AppStartup.GetMainWindow().SceneView.SetSliceItems(AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles());
            }
            AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
            SceneState.ResetTool();
            triangleSelector.SetSelectorLocked(a: false);
            RefreshView();
            SetSecondaryEnabled(a: true);
        });
        tool.SetIsPersistent(false);
        tool.SetKeepSelection(false);
        // Runs only if the tool was accepted. Current slice items are saved, cleared, and loaded
        // into scaleLayer with replace, so the new pick starts from the previous one while the
        // selector stays locked.
        if (SceneState.SetTool(tool, false))
        {
            triangleSelector.SetSelectorLocked(a: true);
            previousSelection = AppStartup.GetMainWindow().SceneView.GetSliceItems().ToList();
            AppStartup.GetMainWindow().SceneView.ClearSliceItems();
            AppStartup.GetMainWindow().SceneView.scaleLayer.SetTriangles(previousSelection, replace: true);
            SetSecondaryEnabled(a: false);
        }
        // Runs whether or not the tool started, so the pick flags reflect whether a tool is now
        // active.
        RefreshView();
    }

    private void OnSelectionCancelled()
    {
        // A cancel after a confirmation only resets the flag. Otherwise the saved slice items come
        // back (when there were any) and the selector and secondary controls are re-enabled.
        if (selectionConfirmed)
        {
            selectionConfirmed = false;
        }
        else
        {
            if (previousSelection.Count > 0)
            {
                AppStartup.GetMainWindow().SceneView.SetSliceItems(previousSelection);
            }
            AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
            triangleSelector.SetSelectorLocked(a: false);
            SetSecondaryEnabled(a: true);
            RefreshView();
        }
    }

    private void OnValueChanged(object a, EventArgs d)
    {
        RefreshView();
    }

    protected void HandleSettingsChanged(ChangedMessage a)
    {
    }

    protected override void OnSaveRequested(object a, EventArgs d)
    {
        // Proceeds when triangles are picked, or else when TryApplySelection(true) succeeds.
        if (triangleSelector.HasPickedItems() || SelectionHelper.TryApplySelection(true))
        {
            List<ObjectGroup> nfp = SceneState.GetActiveObjects();
            Dictionary<Guid, List<int>> dictionary = new Dictionary<Guid, List<int>>();
            if (triangleSelector.HasPickedItems())
            {
                // Picked triangles replace the active objects. For example, triangles with ids A,
                // A, B give nfp [A, B], with A mapped to two GetLayer values and B to one. Ids not
                // found in stlObjects are dropped.
                nfp.Clear();
                foreach (IGrouping<Guid, Triangle6> item in from ui in triangleSelector.GetItems()
                                                            group ui by ui.GetId())
                {
                    ObjectGroup stl = SceneState.stlObjects.FirstOrDefault((ObjectGroup ka) => ka.Id == item.Key);
                    if (stl != null)
                    {
                        nfp.Add(stl);
                        dictionary.Add(stl.Id, item.Select((Triangle6 t) => t.GetLayer()).ToList());
                    }
                }
            }
            // A failed validation returns before any mode change, command or clearing.
            if (!SelectionHelper.ValidateSelection(nfp, false))
            {
                return;
            }
            SelectionHelper.SetModeThree();
            CompositeGroup group = new CompositeGroup();
            foreach (ObjectGroup item2 in nfp)
            {
                // Objects without picked triangles get a null list.
                List<int> list = null;
                if (dictionary.ContainsKey(item2.Id))
                {
                    list = dictionary[item2.Id];
                }
                // Every command gets the same slider values, read at save time. The offset value
                // is passed even when the checkbox is unchecked, alongside the checkbox state.
                group.AddChild(new PlacementCommand(item2, firstValueInput.GetWidth(), offsetCheckBox.IsBoxChecked(), offsetInput.GetWidth(), spacingInput.GetWidth(), extraValueInput.GetWidth(), list));
            }
            // The whole group is one undo step, run between SetModeThree and SetModeOne.
            SceneState.undoHistory.RunStep(group, false);
            SelectionHelper.SetModeOne();
            AppStartup.GetMainWindow().SceneView.ClearSliceItems();
            triangleSelector.ClearPickedItems();
            MessageBus.GetInstance().Publish(new OptionFlags());
        }
    }

    protected override void RefreshView()
    {
        // While a workspace is active, nothing below is updated.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }
        // isCollapsed stays true for the duration of the update and is reset at the end.
        isCollapsed = true;
        // ppa and isPickPass always end up opposite here. ppa is true only when faces are picked and no
        // tool is running.
        if (SceneState.HasNonDefaultTool())
        {
            SceneState.ppa = false;
            SceneState.isPickPass = true;
        }
        else
        {
            SceneState.ppa = triangleSelector.GetItems().Count > 0;
            SceneState.isPickPass = !SceneState.ppa;
        }
        // True when something is selected or picked and no tool is running. The offset slider is
        // active only if the checkbox is also ticked.
        bool flag = (SceneState.CountSelectionSize() > 0 || triangleSelector.GetItems().Count > 0) && !SceneState.HasNonDefaultTool();
        SetSecondaryEnabled(flag);
        offsetInput.SetActive(flag && offsetCheckBox.IsBoxChecked());
        // An unchecked box forces a shader offset of 0. For example, a slider at 2.5 with the box
        // unchecked gives shaderOffset 0.
        if (offsetCheckBox.IsBoxChecked())
        {
            SceneState.shaderOffset = offsetInput.GetWidth();
        }
        else
        {
            SceneState.shaderOffset = 0f;
        }
        SceneState.shaderSpacing = spacingInput.GetWidth();
        isCollapsed = false;
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    public override void Dispose()
    {
        // Both pick flags and the slice items are cleared before the base disposal, so no pick
        // state outlives the panel.
        SceneState.isPickPass = false;
        SceneState.ppa = false;
        AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
        AppStartup.GetMainWindow().SceneView.ClearSliceItems();
        base.Dispose();
    }

    protected override void SetSecondaryEnabled(bool a)
    {
        base.SetSecondaryEnabled(a);
    }
}
