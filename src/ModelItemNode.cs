/*
 * Builds a tree node for one model and a command that creates a sprue reservoir between two picked
 * support points. The node copies its visible, transparent, selected and color state from a
 * DataOptions entry. Its three tree icons read that state through getter callbacks and change it
 * through action callbacks. Those actions look the matching DataOptions up in
 * AppSettings.SupportObjects by job id and then post a ChangedMessage. When the command changes,
 * it installs a BatchSpawner tool whose callback builds the reservoir as one undo step.
 */
using FTreeListObjects;
using SkiaSharp;
using System;
using System.Linq;

/// <summary>
/// Tree node whose children are an object node, a previews group with one entry per preview bitmap,
/// and a slices group with one entry per slice.
/// </summary>
sealed class ModelItemNode : FTreeNode
{
    #region Private

    /// <summary>
    /// Node-side copies of the model state; the icon and text getters read only these fields, never
    /// the options.
    /// </summary>
    private bool FVisible_;
    private SKColor FColor_;
    private bool FTransparent_;

    #endregion

    #region Constructors

    /// <summary>
    /// FObjectId is read with GetValueOrDefault below, so when it holds no value every child gets
    /// the type's default id.
    /// </summary>
    public ModelItemNode(DataOptions options_) : base(ResourceStrings2.mwx() + ResourceStrings.GetString(1582503739) + options_.GetSliceFormatName(), options_.GetJobId())
    {
        FVisible = options_.IsActive();
        // Transparency mirrors IsVisibleFlag, the same flag ToggleTransparency inverts.
        FTransparent = options_.IsVisibleFlag();
        // Color always starts white here and in Refresh, whatever options_.Color holds; only
        // ChangeColor sets another value.
        FColor = SKColors.White;

        // Selection follows the loaded flag, not the active flag.
        FSelected = options_.IsLoadedFlag();

        ObjectNode objectNode_ = new ObjectNode(FObjectId.GetValueOrDefault());
        FTreeNode treeNodeSlices_ = new FTreeNode(ResourceStrings2.mwx(), null);
        FTreeNode treeNodePreviews_ = new FTreeNode(ResourceStrings2.mjp(), null);

        for (int i = 0; i < options_.SliceCount; ++i) {

            // Each slice item carries its index, so the third slice gets 2.
            treeNodeSlices_.Add(new ItemNode(options_.Slices[i].GetDefaultFilename(), i, FObjectId.GetValueOrDefault()));
        }

        for (int i = 0; i < options_.GetPreviewBitmaps().Count; ++i) {

            treeNodePreviews_.Add(new VolumePreviewNode(ResourceStrings2.mjn() + ResourceStrings.GetString(1582503020) + i.ToString(), i, FObjectId.GetValueOrDefault()));
        }

        // Previews are added before slices even though slices were built first.
        FChildren.Add(objectNode_);
        FChildren.Add(treeNodePreviews_);
        FChildren.Add(treeNodeSlices_);


        // Getters are passed as method groups, not values, so they read the fields each time they
        // are called.
        FIcon1 = new FTreeIcon(GetVisibilityIcon, GetVisibilityText, ToggleVisibility, ResourceStrings2.nip(), null);
        FTreeIcons.Add(FIcon1);
        FIcon2 = new FTreeIcon(GetColorBitmap, GetColorName, ChangeColor, ResourceStrings2.kub(), null);
        FTreeIcons.Add(FIcon2);
        FIcon3 = new FTreeIcon(GetTransparencyIcon, GetTransparencyText, ToggleTransparency, ResourceStrings2.nfr(), null);

        FTreeIcons.Add(FIcon3);
    }

    #endregion

    #region Properies

    public bool FVisible
    {
        get { return FVisible_; }
        set { FVisible_ = value; }
    }

    public SKColor FColor
    {
        get { return FColor_; }
        set { FColor_ = value; }
    }

    public bool FTransparent
    {
        get { return FTransparent_; }
        set { FTransparent_ = value; }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Re-reads the constructor's state and label but leaves the children alone, so slice and
    /// preview entries are not rebuilt.
    /// </summary>
    public void Refresh(DataOptions options_)
    {
        FVisible = options_.IsActive();
        FTransparent = options_.IsVisibleFlag();
        FColor = SKColors.White;
        FSelected = options_.IsLoadedFlag();
        Update(ResourceStrings2.mwx() + ResourceStrings.GetString(1582503739) + options_.GetSliceFormatName());
    }

    public override void Click()
    {
        base.Click();

        NotifyClicked();
    }

    public SKBitmap GetColorBitmap()
    {
        // An 18 by 18 swatch of the current color.
        return BitmapHelpers.CreateShapeIcon(FColor, 18, 18, false);
    }

    public string GetColorName()
    {
        return BitmapHelpers.ToHexString(FColor);
    }

    public SKBitmap GetTransparencyIcon()
    {
        SKBitmap skBitmap_;

        if (!FTransparent)
            skBitmap_ = TypeHelper.GetIcon(typeof(BackgroundPreview), null);
        else
            skBitmap_ = TypeHelper.GetIcon(typeof(FrameOverlay), null);

        return skBitmap_;
    }

    public string GetTransparencyText()
    {
        return FTransparent.ToString() + ResourceStrings.GetString(1582385967);
    }

    /// <summary>
    /// Clears all selections and resets the matching options' layer index to 0 when a match exists;
    /// with no match only the deselect and the message happen.
    /// </summary>
    public void NotifyClicked()
    {
        CommandRegistry.Deselect.DeselectAll(false);

        DataOptions selected_ = AppSettings.SupportObjects.Where(x => x.GetJobId().Equals(FObjectId)).FirstOrDefault();
        if (selected_ != null)
            selected_.SetLayerIndex(0u);

        EventBus.Instance().Register(new ChangedMessage());
    }

    public SKBitmap GetVisibilityIcon()
    {
        return FVisible ? TypeHelper.GetIcon(typeof(ArcGaugeDrawing), null)
                        : TypeHelper.GetIcon(typeof(TargetGlyph), null);
    }

    public string GetVisibilityText()
    {
        return ResourceStrings.GetString(1582386139) + FVisible.ToString();
    }

    public void ToggleVisibility()
    {
        var layer_ = AppSettings.SupportObjects.Where(i => i.GetJobId() == FObjectId).FirstOrDefault();

        // An active, loaded layer gets Prepare before it is switched off.
        if (layer_.IsActive() && layer_.IsLoadedFlag())
            layer_.Prepare();

        // The options flag and the node field are each inverted on their own, so they stay in step
        // only if they already agreed.
        layer_.SetActive(!layer_.IsActive());
        FVisible = !FVisible;

        // The selection is committed and print state refreshed before listeners are notified.
        AppSettings.ViewOptions.CommitSelection();
        AppSettings.RefreshPrintState();

        EventBus.Instance().Register(new ChangedMessage());
    }

    public void ToggleTransparency()
    {
        var options_ = AppSettings.SupportObjects.Where(h => h.GetJobId() == FObjectId).FirstOrDefault();

        options_.SetVisibleFlag(!options_.IsVisibleFlag());
        FTransparent = !FTransparent;

        AppSettings.ViewOptions.CommitSelection();
        AppSettings.RefreshPrintState();

        EventBus.Instance().Register(new ChangedMessage());
    }

    public void ChangeColor()
    {
        SKColor selectedColor_ = new SKColor();

        DataOptions options_ = AppSettings.SupportObjects.Where(h => h.GetJobId() == FObjectId).FirstOrDefault();


        using (IColorMapper newDialog_ = AppHost.Locator.__n1a3cf21b33dc3af9a0f58bff())
        {
            // The dialog starts from the node's current color.
            SKColor returnedColor_ = newDialog_.MapColor(FColor);
            selectedColor_ = returnedColor_;

            // SKColor.Empty means no choice, which leaves both the options and the node unchanged.
            if (selectedColor_ != SKColor.Empty)
            {
                options_.Color = selectedColor_;
                // FColor is read back from the options rather than taken from the dialog result.
                FColor = options_.Color;
            }
        }

        // Posted even when the dialog returned no color.
        EventBus.Instance().Register(new ChangedMessage());
    }
    #endregion
}

sealed partial class ReservoirSettingsPage : CommandBase
{
    public ReservoirSettingsPage() : base(ResourceStrings.GetString(1582378014))
    {
        SetLabel(ResourceStrings.GetString(1582447840));
        SetTooltip(ResourceStrings.GetString(1582447840));
        SetItemType(typeof(ArrowCornerSample));
        SetIsDirty(true);
        SetCategory(ResourceStrings2.myi());
    }

    public override string Code()
    {
        return ResourceStrings2.myc();
    }

    public override string GetDescriptionText()
    {
        return ResourceStrings2.myc();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // Editing UI is set up only when SetTool accepts the new tool; StartReservoirEditing and
        // ResetReservoirState are handed to it as callbacks.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.myc(), StartReservoirEditing, ResetReservoirState, false, 2, false), false))
        {
            SetIsEnabled(true);
            IsVisible(true);

            ISceneNode sceneNode_ = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582550688), true);
            // The editor and StartReservoirEditing both take SprueReservoirInternalSettings from
            // AppSettings.GetSettings().
            AttachedSettingsEditor editor_ = new AttachedSettingsEditor(sceneNode_, true, AppSettings.GetSettings().SprueReservoirInternalSettings, false);
            AppHost.ajpy().peg(editor_, sceneNode_, true);
        }
    }

    /// <summary>
    /// Confirming the two picks builds one reservoir from the first to the second (both on the
    /// first picked model), as one undoable command.
    /// </summary>
    public void StartReservoirEditing()
    {
        System.Collections.Generic.List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        // With fewer than two picks, for example one, nothing is built and no undo step is added.
        if (picks.Count < 2)
        {
            return;
        }
        // Only the first two picks are used, and the first pick's owner is the model.
        FCore.objects.RenderContext model = picks[0].Owner;
        SprueReservoir reservoir = new SprueReservoir(model, AppSettings.GetSettings().SprueReservoirInternalSettings);
        reservoir.BuildGeometry(picks[0].StartKind, picks[1].StartKind);
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, reservoir), false);
    }

    public void ResetReservoirState()
    {
        // Reset only hides the command.
        IsVisible(false);
    }
}
