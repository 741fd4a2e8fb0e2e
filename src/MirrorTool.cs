/*
 * Panel for mirroring the selected objects along any mix of X, Y and Z, either in place or as
 * mirrored copies. The four checkboxes are read only when the save button fires, and each flipped
 * axis becomes a scale factor of -1. Copies are cloned, scaled about the source's centre, shifted
 * and registered together as one undo step. In-place mirroring scales each object about its
 * centre, then moves its meshes along Z under the batch and mirroring flags. A ChangedMessage2
 * subscription refreshes the panel, which is enabled only while something is selected.
 */
using System;
using FCore.objects;

internal sealed class MirrorTool : PersistentControl
{
    private LabelControl    groupLabel;
    private IFrameSettings  optionsFrame;
    private CheckBoxInput   mirrorXBox;
    private CheckBoxInput   mirrorYBox;
    private CheckBoxInput   mirrorZBox;
    private CheckBoxInput   createCopyBox;

    /// <summary>
    /// The subscription is keyed by this panel's instance id, and the final RefreshView sets the
    /// enabled state before any message arrives.
    /// </summary>
    public MirrorTool(IToolItem parent) : base(parent, AppHost.lqo)
    {
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>((ChangedMessage2 d) =>
        {
            RefreshView();
        }), GetInstanceId());

        RefreshView();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();

        // The four checkboxes go into one frame given a single value of 100, and that frame
        // becomes the group's content.
        groupLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText129(), null);
        optionsFrame = AppStartup.Controls.CreateRuleSet(null);
        mirrorXBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032643107), LocalizedStrings.LocalizedText130(), true, string.Empty);
        mirrorYBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032664498), LocalizedStrings.LocalizedText131(), false, string.Empty);
        mirrorZBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032614698), LocalizedStrings.LocalizedText132(), false, string.Empty);
        createCopyBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032615122), LocalizedStrings.rjs(), false, string.Empty);
        optionsFrame.SetValues(new float[]{100f});
        optionsFrame.ApplyValues(new object[]{mirrorXBox});
        optionsFrame.ApplyValues(new object[]{mirrorYBox});
        optionsFrame.ApplyValues(new object[]{mirrorZBox});
        optionsFrame.ApplyValues(new object[]{createCopyBox});
        groupLabel.SetGroupContent(optionsFrame);

        // tableLayout is supplied by the base class; it is added after the group, so it follows
        // the group in Owner.
        Owner.AddItems(new IPersistable[]{groupLabel, tableLayout});
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        // The box states are read at the moment of saving, not tracked as they change.
        ApplyMirror(mirrorXBox.IsBoxChecked(), mirrorYBox.IsBoxChecked(),
            mirrorZBox.IsBoxChecked(), createCopyBox.IsBoxChecked());
    }

    protected override void RefreshView()
    {
        // While an active workspace exists the enabled state is left untouched.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }

        // isCollapsed is held true while enabling; WorkPlanePanel's change handler checks this
        // same flag and ignores events while it is set.
        isCollapsed = true;
        SetSecondaryEnabled(SceneState.CountSelectionSize() > 0);
        isCollapsed = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void SetSecondaryEnabled(bool a)
    {
        base.SetSecondaryEnabled(a);
        // The group label follows the same enabled state as the base controls.
        groupLabel.SetActive(a);
    }

    private void ApplyMirror(bool flipX, bool flipY, bool flipZ, bool asCopy)
    {
        // A Z flip only validates the selection, while X or Y alone go through
        // ConfirmAndQueueItems; if either check fails, the method returns before any mode change
        // or edit.
        if (flipZ)
        {
            if (!SelectionHelper.ValidateSelection(SceneState.GetSelectionForEdit(), false))
            {
                return;
            }
        }
        else if (!SelectionHelper.ConfirmAndQueueItems(SceneState.GetSelectionForEdit()))
        {
            return;
        }

        // Mode three is set for the edit, and mode one is restored at the end of both branches.
        SelectionHelper.SetModeThree();

        // Each factor is 1 or -1; flipping X and Z gives (-1, 1, -1).
        float scaleX = 1f;
        float scaleY = 1f;
        float scaleZ = 1f;
        if (flipX)
        {
            scaleX = -1f;
        }

        if (flipY)
        {
            scaleY = -1f;
        }

        if (flipZ)
        {
            scaleZ = -1f;
        }

        if (asCopy)
        {
            CompositeGroup group = new CompositeGroup();
            foreach (ObjectGroup source in SceneState.GetSelectionForEdit())
            {
                // Each offset is the object's size along a flipped axis and 0 otherwise; a part 20
                // wide flipped in X gets offsetX 20.
                float offsetX = scaleX == -1f ? source.GetSecondaryBounds().GetSize().X : 0f;
                float offsetY = scaleY == -1f ? source.GetSecondaryBounds().GetSize().Y : 0f;
                float offsetZ = scaleZ == -1f ? source.GetSecondaryBounds().GetSize().Z : 0f;
                ObjectGroup copy = source.CloneGroup();
                copy.Layout(scaleX, scaleY, scaleZ, source.GetPrimaryBounds().GetCenter());
                // The shift applies only when Z is not flipped; with a Z flip the copy stays where
                // the scaling about the centre put it.
                if (scaleZ > 0f)
                {
                    copy.TranslateBy(offsetX, offsetY, offsetZ);
                }

                // A negative product means an odd number of flips (X alone gives -1, X and Y give
                // 1), and only then are the shape states cleared.
                if (scaleX * scaleY * scaleZ < 0f)
                {
                    copy.ClearShapeStates();
                }

                // Each copy drops its triangulation and supports.
                copy.ResetTriangulation(true);
                copy.PartSupports = null;
                // All copies go into one CompositeGroup, so undoHistory runs them as a single
                // step.
                group.AddChild(new ModelRegistrar(copy));
            }

            SceneState.undoHistory.RunStep(group, false);
        }
        else
        {
            // pow is cleared before ApplyMoveGroup and isMirroring only after it; keep this order.
            SceneState.BatchUpdateActive = true;
            SceneState.isMirroring = true;
            foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
            {
                // This matrix scales about the same centre that Layout uses, and is used only to
                // find where the old bottom ends up.
                Matrix42 mirror = Matrix42.CreateScale(scaleX, scaleY, scaleZ, item.GetPrimaryBounds().GetCenter());
                // The point at the lowest Z is mapped through the mirror; its Z is where the old
                // bottom now sits.
                Vector33 mirroredBase = Vector33.TransformPosition(new Vector33(0f, 0f, item.GetSecondaryBounds().GetMin().Z), mirror);
                float zCorrection = 0f;
                // For a scale about the centre with minZ 0, maxZ 10 and scaleZ -1, mirroredBase.Z
                // is 10 and zCorrection is 10, so the vector's Z is 0.
                if (scaleZ < 0f)
                {
                    zCorrection = item.GetSecondaryBounds().GetMax().Z - item.GetSecondaryBounds().GetMin().Z;
                }

                item.Layout(scaleX, scaleY, scaleZ, item.GetPrimaryBounds().GetCenter());
                foreach (MeshModel model in item.GetAllMeshes())
                {
                    // The same Z vector goes to the object's own meshes and to every mesh of each
                    // attached child group.
                    model.ApplyScaleVector(new Vector33(0f, 0f, -mirroredBase.Z + zCorrection));
                }

                foreach (AttachedObjectGroup child in item.GetChildren())
                {
                    foreach (MeshModel model in child.GetAllMeshes())
                    {
                        model.ApplyScaleVector(new Vector33(0f, 0f, -mirroredBase.Z + zCorrection));
                    }
                }

                // Supports are cleared for every mirrored object.
                item.PartSupports = null;
            }

            SceneState.BatchUpdateActive = false;
            SceneState.ApplyMoveGroup(false);
            SceneState.isMirroring = false;
            // Triangulation is reset only after ApplyMoveGroup has run and isMirroring has been
            // cleared.
            foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
            {
                item.ResetTriangulation(true);
            }
        }

        SelectionHelper.SetModeOne();
    }
}
