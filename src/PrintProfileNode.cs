/*
 * Keeps a tree-list node in step with one attached object group in the scene and shows the group's
 * colour and print profile as clickable icons. The constructor records the owning object's id and
 * the group's profile, takes the colour from the group's first mesh, and builds the colour and
 * profile icons. The colour and profile handlers find the matching child by scanning every scene
 * object's children for FObjectId, write the user's choice back to the group and the node, and
 * publish an OptionFlags message. Clicking the node switches the group's visibility through its
 * parent object.
 */
using FCore.pelleria;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class PrintProfileNode : FTreeListObjects.FTreeNode
{
    /// <summary>
    /// Id of the object that owns the group, used by ToggleObjectEnabled to find the parent before
    /// searching its children.
    /// </summary>
    private Guid parentObjectId;
    private SKColor color;
    private Guid printProfileId;

    public PrintProfileNode(AttachedObjectGroup object1)
        : base(object1.Name, object1.Id)
    {
        FParentObjectId = object1.GetOwner().Id;
        FPrintProfileId = object1.PrintProfileId;

        LoadFromObject(object1);

        // Colour icon: its bitmap and hex label come from FColor, and clicking it runs
        // ApplyColorToMaterials.
        base.FIcon3 = new FTreeListObjects.FTreeIcon(CreateColorBitmap, GetColorName, ApplyColorToMaterials, LocalizedStrings.LocalizedTextColor(), null);
        // Profile icon: with at most one material it shows an empty pattern, with an empty or
        // unknown profile id a plate-support icon, and otherwise an 18x18 swatch in the profile's
        // background colour.
        base.FIcon4 = new FTreeListObjects.FTreeIcon(() =>
        {
            if (SceneState.GetMachine().MaterialCount <= 1)
                return IconCache.GetIcon(typeof(EmptyPattern), null);
            if (FPrintProfileId.Equals(Guid.Empty))
                return IconCache.GetIcon(typeof(PlateSupportDefinition), null);
            var pp = SceneState.GetMachine().printprofiles.FirstOrDefault(a => a.PId.Equals(FPrintProfileId));
            if (pp == null)
                return IconCache.GetIcon(typeof(PlateSupportDefinition), null);
            return DrawingHelpers.CreateShapeIcon(pp.GetBackgroundColor(),
                18, 18, true);
        }, GetPrintProfileLabel, ChangePrintProfile, LocalizedStrings.LocalizedText085(), LocalizedStrings.LocalizedText083());
        // FIcon1 and FIcon2 are inherited and not assigned here, so they sit ahead of the colour
        // and profile icons in the list.
        base.FTreeIcons.Add(base.FIcon1);
        base.FTreeIcons.Add(base.FIcon2);
        base.FTreeIcons.Add(base.FIcon3);
        base.FTreeIcons.Add(base.FIcon4);
    }

    public Guid FParentObjectId { get => parentObjectId; set => parentObjectId = value; }
    /// <summary>
    /// The setters raise property-change notifications so that bound views refresh.
    /// </summary>
    public SKColor FColor { get => color; set { color = value; OnPropertyChanged(EncodedStringTable.LookupString(-2032610757)); } }
    public Guid FPrintProfileId { get => printProfileId; set { printProfileId = value; OnPropertyChanged(EncodedStringTable.LookupString(-2032610808)); } }

    /// <summary>
    /// Machines with at most one material have no profile choice, so a fixed label replaces the
    /// profile GUID text.
    /// </summary>
    public string GetPrintProfileLabel()
    {
        if (SceneState.GetMachine().MaterialCount <= 1)
            return "White";
        return FPrintProfileId.ToString();
    }

    public SKBitmap CreateColorBitmap()
    {
        return DrawingHelpers.CreateShapeIcon(FColor, 18, 18, false);
    }
    public string GetColorName()
    {
        return DrawingHelpers.ToHexString(FColor);
    }
    public void ApplyColorToMaterials()
    {
        AttachedObjectGroup objectmatch = null;
        // The scan does not stop at the first hit, so the last child with a matching id wins.
        foreach (ObjectGroup object1 in SceneState.stlObjects)
        {
            foreach (AttachedObjectGroup object2 in object1.GetChildren())
            {
                if (object2.Id.Equals(this.FObjectId))
                    objectmatch = object2;
            }
        }
        if (objectmatch != null)
        {
            ColorPicker formcolorpicker = AppStartup.dialogFactory.CreateColorPicker();
            try
            {
                SKColor d;
                d = formcolorpicker.ShowDialog(FColor);
                // An empty colour result leaves the meshes and FColor unchanged.
                if (d != SKColor.Empty)
                {
                    // Every mesh gets the new colour before FColor is set, so the node then shows
                    // the same colour as its meshes.
                    foreach (MeshModel t in objectmatch.GetMeshes())
                        t.SetVisibleColor(d);
                    FColor = d;
                }
            }
            finally
            {
                // The finally block disposes the picker even if ShowDialog throws.
                if (formcolorpicker != null)
                    formcolorpicker.Dispose();
            }
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
        }
    }
    public void ChangePrintProfile()
    {
        if (SceneState.GetMachine().MaterialCount <= 1)
            return;
        AttachedObjectGroup object1 = null;
        foreach (ObjectGroup object2 in SceneState.stlObjects)
        {
            foreach (AttachedObjectGroup object3 in object2.GetChildren())
            {
                if (object3.Id.Equals(FObjectId))
                    object1 = object3;
            }
        }
        if (object1 == null)
            return;
        // The list holds the primary profile and adds the secondary one only when its PId differs,
        // so a primary A with a secondary A gives one entry.
        List<PrintProfile> list = new List<PrintProfile>();
        list.Add(SceneState.GetPrintProfile());
        if (SceneState.SecondaryPrintProfile != null)
        {
            if (!SceneState.GetPrintProfile().PId.Equals(SceneState.SecondaryPrintProfile.PId))
                list.Add(SceneState.SecondaryPrintProfile);
        }
        PrintProfileSelector feditprintprofileselector = new PrintProfileSelector(AppStartup.dialogFactory.CreateDialogHost("Print Profiles", true), list, FPrintProfileId);
        feditprintprofileselector.ShowDialog();
        if (feditprintprofileselector.SelectedProfile != null)
        {
            // The group gets both the id and the unique key, and the node's id is set last so that
            // its profile icon follows.
            object1.PrintProfileId = feditprintprofileselector.SelectedProfile.PId;
            object1.SetPrintProfileKey(feditprintprofileselector.SelectedProfile.PUniqueKey);
            FPrintProfileId = feditprintprofileselector.SelectedProfile.PId;
        }
        // This message is published even when no profile was chosen.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }

    public void LoadFromObject(AttachedObjectGroup object1)
    {
        FPrintProfileId = object1.PrintProfileId;
        // Black is the fallback for a group with no meshes; otherwise the first mesh's colour
        // stands for the whole group.
        FColor = SKColors.Black;
        if (object1.GetMeshes().Count > 0)
            FColor = object1.GetMeshes().First().GetColor();
        Update(object1.Name);
    }

    public void InitializeEmpty()
    {
    }

    public override void Click()
    {
        // Visibility switches before the base click handling runs.
        ToggleObjectEnabled();
        base.Click();
    }

    public void ToggleObjectEnabled()
    {
        // Hides the log view unless an overlay or a preview is showing.
        if (!SceneState.IsOverlayVisible() && !SceneState.IsPreviewVisible())
            AppHost.log.SetVisible(false);

        var stlObject = SceneState.stlObjects.FirstOrDefault(a => a.Id.Equals(FParentObjectId));
        if (stlObject == null)
            return;

        // Children of objects whose parts are not editable are left untouched.
        if (!stlObject.PartsEditable)
            return;
        var obj = stlObject.GetChildren().FirstOrDefault(a => a.Id == FObjectId);
        if (obj == null)
            return;
        // The new Visible value is the inverse of IsEnabled, not of the current Visible.
        if(obj.IsEnabled)
            obj.Visible = false;
        else
            obj.Visible = true;

        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }
}
