/*
 * Shows one scene object group as a node in the object tree and keeps that node in step with the
 * group. The constructor adds five fixed category nodes, fills them through LoadChildren, then
 * attaches five icon columns whose image, text and click delegates are evaluated on demand from
 * the node's properties. LoadChildren can be called again to refresh: it reuses child nodes
 * matched by id, adds new ones and removes those whose ids no longer occur in the group. Click
 * handlers find the live group in SceneState.stlObjects by FObjectId, change it, and publish an
 * OptionFlags message so other views update.
 */
using FCore;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ObjectTreeNode : FTreeListObjects.FTreeNode
{
  bool visible;
  DisplayLayer partType;
  SKColor color;
  bool hasErrors;
  bool creatingIndices;
  Guid printProfileId;

  /// <summary>
  /// Category nodes carry a null id and exist per instance; meshes and child objects are added
  /// beneath them, never directly under this node.
  /// </summary>
  FTreeListObjects.FTreeNode meshesNode = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText100(), null);
  FTreeListObjects.FTreeNode objectsNode = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText2513(), null);
  FTreeListObjects.FTreeNode drainageHolesNode = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText2032497807(), null);
  FTreeListObjects.FTreeNode drainagePlugsNode = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText2032497827(), null);
  FTreeListObjects.FTreeNode supportsNode = new FTreeListObjects.FTreeNode(LocalizedStrings.ResourceText168(), null);

  public ObjectTreeNode(ObjectGroup mm) : base(mm.Label, mm.Id)
  {
    // The categories must be added before LoadChildren, which files children into them and later
    // walks FChildren to prune.
    Add(meshesNode);
    Add(objectsNode);
    Add(supportsNode);
    Add(drainageHolesNode);
    Add(drainagePlugsNode);
    LoadChildren(mm);

    // Visibility column: the icon is re-chosen from FVisible each time it is drawn, and clicking
    // calls ToggleVisibility.
    base.FIcon1 = new FTreeListObjects.FTreeIcon(() =>
    {
      if (FVisible == false)
      {
        return IconCache.GetIcon(typeof(CircleDrawer));
      }
      else
      {
        return IconCache.GetIcon(typeof(TargetIcon));
      }

    }, GetVisibilityText, () => { ToggleVisibility(); }, LocalizedStrings.ResourceText1182(), null);

    base.FIcon2 = new FTreeListObjects.FTreeIcon(GetVisibilityIcon, GetVisibilityLabel, () =>
    {
      var group = SceneState.stlObjects.FirstOrDefault(a => a.Id == base.FObjectId);
      if (group != null) AppHost.loj.yoo(group);
    }, LocalizedStrings.ResourceText011(), null);

    base.FIcon3 = new FTreeListObjects.FTreeIcon(GetPartIcon, GetColorLabel, () => { PickColor(); }, LocalizedStrings.rio(), null);

    // Material column: with one material a blank icon is shown; with more, Guid.Empty or an id not
    // found among the machine's profiles gives the generic icon, otherwise a swatch in the
    // profile's background colour.
    base.FIcon4 = new FTreeListObjects.FTreeIcon(() =>
    {
      if (SceneState.GetMachine().MaterialCount > 1)
      {
        if (FPrintProfileId.Equals(Guid.Empty))
        {
          return IconCache.GetIcon(typeof(PlateSupportDefinition));
        }
        else
        {
          var profile = SceneState.GetMachine().printprofiles.FirstOrDefault(a => a.PId == FPrintProfileId);
          if (profile != null)
          {
            return DrawingHelpers.CreateShapeIcon(profile.GetBackgroundColor(), 18, 18, true);
          }
          else
          {
            return IconCache.GetIcon(typeof(PlateSupportDefinition));
          }
        }
      }
      else
      {
        return IconCache.GetIcon(typeof(EmptyPattern));
      }
    }, GetPrintProfileLabel, () =>
    {
      if (SceneState.GetMachine().MaterialCount > 1)
      {
        var group = SceneState.stlObjects.FirstOrDefault(a => a.Id == base.FObjectId);
        if (group != null)
        {
          // Offers the primary profile plus the secondary one only when its PId differs, so two
          // profiles sharing a PId appear once.
          var printprofiles = new List<FCore.pelleria.PrintProfile>();
          printprofiles.Add(SceneState.GetPrintProfile());
          if (SceneState.SecondaryPrintProfile != null)
          {
            var pId = SceneState.GetPrintProfile().PId;
            if (!pId.Equals(SceneState.SecondaryPrintProfile.PId))
            {
              printprofiles.Add(SceneState.SecondaryPrintProfile);
            }
          }

          var selector = new PrintProfileSelector(AppStartup.dialogFactory.CreateDirectoryStore("Choose custom Material Channel Assignment!", true), printprofiles, FPrintProfileId);
          selector.ShowWindow();
          // A null selection changes nothing, yet the message below is still published.
          if (selector.SelectedProfile != null)
          {
            // Group id, group key and the node's own FPrintProfileId are all updated so the column
            // redraws at once.
            group.PrintProfileId = selector.SelectedProfile.PId;
            group.AssignPrintProfileKey(selector.SelectedProfile.PUniqueKey);
            FPrintProfileId = selector.SelectedProfile.PId;
          }

          MessageBus.GetInstance().Publish(new OptionFlags());
        }
      }
    }, LocalizedStrings.LocalizedText085(), LocalizedStrings.LocalizedText083());

    base.FIcon5 = new FTreeListObjects.FTreeIcon(GetStatusIcon, GetStatusLabel, null, LocalizedStrings.LocalizedText0012(), LocalizedStrings.LocalizedText0902());

    // Adding order fixes the column order.
    base.FTreeIcons.Add(FIcon1);
    base.FTreeIcons.Add(FIcon2);
    base.FTreeIcons.Add(FIcon3);
    base.FTreeIcons.Add(FIcon4);
    base.FTreeIcons.Add(FIcon5);
  }

  public bool FVisible
  {
    get
    {
      return this.visible;
    }
    set
    {
      this.visible = value;
    }
  }

  public DisplayLayer FPartType
  {
    get
    {
      return this.partType;
    }
    set
    {
      this.partType = value;
    }
  }

  /// <summary>
  /// FColor, FHasErrors, FCreatingIndices and FPrintProfileId raise change notifications; FVisible
  /// and FPartType do not.
  /// </summary>
  public SKColor FColor
  {
    get
    {
      return this.color;
    }
    set
    {
      this.color = value;
      base.OnPropertyChanged(nameof(FColor));
    }
  }

  public bool FHasErrors
  {
    get
    {
      return this.hasErrors;
    }
    set
    {
      this.hasErrors = value;
      base.OnPropertyChanged(nameof(FHasErrors));
    }
  }

  public bool FCreatingIndices
  {
    get { return creatingIndices; }
    set
    {
      creatingIndices = value;
      base.OnPropertyChanged(nameof(FCreatingIndices));
    }
  }

  public Guid FPrintProfileId
  {
    get
    {
      return this.printProfileId;
    }
    set
    {
      this.printProfileId = value;
      base.OnPropertyChanged(nameof(FPrintProfileId));
    }
  }

  public void LoadChildren(ObjectGroup mm)
  {
    FVisible = mm.IsShown;
    FPartType = mm.GetAlignment();
    // Black is the fallback when the group has no meshes; otherwise only the first mesh's colour
    // is shown.
    FColor = SKColors.Black;
    if (mm.GetAllMeshes().Count > 0)
    {
      FColor = mm.GetAllMeshes().First().GetColor();
    }
    base.FSelected = mm.GetSelected();
    FCreatingIndices = mm.GetIsTransforming();
    FPrintProfileId = mm.PrintProfileId;
    // Cleared before the mesh scan so a refresh drops a flag whose cause is gone.
    FHasErrors = false;

    foreach (var item in mm.GetAllMeshes())
    {
      // Meshes match by unique id; a match is only renamed, a new mesh gets a node tied to this
      // group's id.
      var existing = meshesNode.FChildren.FirstOrDefault(a => a.FObjectId == item.GetUniqueId());
      if (existing != null)
      {
        ((ObjectTreeNode2)existing).BuildNodeName(item);
      }
      else
      {
        meshesNode.Add(new ObjectTreeNode2(item, mm.Id));
      }

      // A mesh flags an error only when SelectedEdges is non-null and any of the three collections
      // has entries.
      if (item.SelectedEdges != null)
      {
        if (item.SelectedEdges.Count > 0 || item.FoldEdges.Count > 0 || item.HighlightedFaces.Count > 0)
        {
          FHasErrors = true;
        }
      }
    }

    // At or above maxChildrenToList no child-object nodes are added or refreshed, and the prune
    // pass below keeps the existing ones.
    if (mm.GetChildren().Count < maxChildrenToList)
    {
      foreach (var item in mm.GetChildren())
      {
        FTreeListObjects.FTreeNode parentNode = null;
        // Routing: drainage holes and plugs to their own categories, support groups and snapshot
        // buffers to supports, lattices to supports only when GetSettings2 returns synchrotron,
        // everything else to objects.
        if (item is DrainageHoleObject)
        {
          parentNode = drainageHolesNode;
        }
        else if (item is AttachedSupportGroup || item is SnapshotBuffer)
        {
          parentNode = supportsNode;
        }
        else if (item is SupportLattice lattice)
        {
          if (lattice.GetSettings2() == EdgeLayer.synchrotron)
          {
            parentNode = supportsNode;
          }
          else
          {
            parentNode = objectsNode;
          }
        }
        else if (item is DrainagePlug)
        {
          parentNode = drainagePlugsNode;
        }
        else
        {
          parentNode = objectsNode;
        }

        // Lookup is confined to the chosen category, and any node found there is treated as a
        // PrintProfileNode.
        var existing = parentNode.FChildren.FirstOrDefault(a => a.FObjectId == item.Id);
        if (existing != null)
        {
          ((PrintProfileNode)existing).LoadFromObject(item);
        }
        else
        {
          parentNode.Add(new PrintProfileNode(item));
        }
      }
    }

    // Prune pass over the five categories; ToList copies each child list so removing during the
    // loop is allowed.
    foreach (var item in this.FChildren)
    {
      if (item.FChildren.Count > 0)
      {
        foreach (var fObject in item.FChildren.ToList())
        {
          if (fObject is PrintProfileNode fp && mm.GetChildren().Count < maxChildrenToList)
          {
            var matches = mm.GetChildren().Count(a => a.Id == fp.FObjectId);
            if (matches == 0)
            {
              item.FChildren.Remove(fp);
            }
          }
          else if (fObject is ObjectTreeNode2 mv)
          {
            var matches = mm.GetAllMeshes().Count(a => a.GetUniqueId() == mv.FObjectId);
            if (matches == 0)
            {
              item.FChildren.Remove(mv);
            }
          }
        }
      }
    }

    // Label update comes last, after the children are in sync.
    base.Update(mm.Label);
  }

  /// <summary>
  /// Selection is toggled before the base click handling runs.
  /// </summary>
  public override void Click()
  {
    ToggleSelected();
    base.Click();
  }

  /// <summary>
  /// Only the Model layer gets a colour swatch; other layers show a blank icon and an empty colour
  /// label.
  /// </summary>
  public SKBitmap GetPartIcon()
  {
    if (FPartType == DisplayLayer.Model)
    {
      return DrawingHelpers.CreateShapeIcon(FColor, 18, 18, false);
    }

    return IconCache.GetIcon(typeof(EmptyPattern));
  }

  public string GetColorLabel()
  {
    if (FPartType == DisplayLayer.Model)
    {
      return DrawingHelpers.ToHexString(FColor);
    }
    return "";
  }

  /// <summary>
  /// Non-Model layers always get the grey marker, whatever FVisible is.
  /// </summary>
  public SKBitmap GetVisibilityIcon()
  {
    if (FPartType == DisplayLayer.Model)
    {
      if (FVisible)
      {
        return IconCache.GetIcon(typeof(eg));
      }
      else
      {
        return IconCache.GetIcon(typeof(GrayMarkerDrawing));
      }
    }
    else
    {
      return IconCache.GetIcon(typeof(GrayMarkerDrawing));
    }
  }

  public string GetVisibilityLabel()
  {
    if (FPartType == DisplayLayer.Model)
    {
      if (FVisible)
      {
        return EncodedStringTable.LookupString(-2032610682);
      }
      else
      {
        return EncodedStringTable.LookupString(-2032610672);
      }
    }
    else
    {
      return EncodedStringTable.LookupString(-2032610672);
    }
  }

  /// <summary>
  /// Creating indices takes precedence over errors; non-Model layers show no status.
  /// </summary>
  public string GetStatusLabel()
  {
    if (FPartType != DisplayLayer.Model)
    {
      return "";
    }

    if (FCreatingIndices)
    {
      return EncodedStringTable.LookupString(-2032610591);
    }

    if (FHasErrors)
    {
      return EncodedStringTable.LookupString(-2032483179);
    }

    return "";
  }

  /// <summary>
  /// Shows the raw Guid text, including the all-zero form when no profile is assigned.
  /// </summary>
  public string GetPrintProfileLabel()
  {
    if (SceneState.GetMachine().MaterialCount > 1)
    {
      return FPrintProfileId.ToString();
    }
    return "";
  }

  public string GetVisibilityText()
  {
    // The bool is appended as its string form, True or False.
    return EncodedStringTable.LookupString(-2032610721) + FVisible;
  }

  public SKBitmap GetStatusIcon()
  {
    if (FPartType != DisplayLayer.Model)
    {
      return IconCache.GetIcon(typeof(EmptyPattern));
    }
    else
    {
      if (FCreatingIndices)
      {
        return IconCache.GetIcon(typeof(TriangleMarkerPainter));
      }

      if (FHasErrors)
      {
        return IconCache.GetIcon(typeof(WarningIcon));
      }
      return IconCache.GetIcon(typeof(EmptyPattern));
    }
  }

  public void ToggleSelected()
  {
    // Hidden nodes cannot be selected; this return also skips the message at the end.
    if (FVisible == false)
    {
      return;
    }

    if (SceneState.IsOverlayVisible() == false && SceneState.IsPreviewVisible() == false)
    {
      AppHost.log.wxd(false);
    }

    var mm = SceneState.stlObjects.FirstOrDefault(a => a.Id == FObjectId);
    if (mm != null)
    {
      // The toggle follows the group's own selection state, not FSelected, and uses pick id 0.
      if (mm.GetSelected())
      {
        mm.DeselectByPickId(0u);
        base.FSelected = false;
      }
      else
      {
        mm.Select(0u);
        base.FSelected = true;
      }
    }

    // A linked copy with the same id is notified even when no group matched.
    var linkedCopy = SceneState.linkedCopies.FirstOrDefault(a => a.Id == FObjectId);
    if (linkedCopy != null)
    {
      linkedCopy.OnSelected(0u);
    }

    MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
  }

  public void ToggleVisibility()
  {
    var mm = SceneState.stlObjects.FirstOrDefault(a => a.Id == FObjectId);
    if (mm != null)
    {
      // Deselecting before hiding keeps a hidden group from staying selected; group and node flags
      // are then both flipped.
      if (mm.IsShown && mm.GetSelected())
      {
        mm.DeselectByPickId(0u);
      }
      mm.IsShown = !mm.IsShown;
      FVisible = !FVisible;
    }

    // These steps run even if no group was found.
    SceneState.objectSelection.CommitSelection();
    SceneState.RefreshPreview();
    SceneState.RefreshSlicing();
    MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));
  }

  public void PickColor()
  {
    SKColor kc = new SKColor();
    var group = SceneState.stlObjects.FirstOrDefault(a => a.Id == FObjectId);
    if (group != null)
    {
      // The picker is disposed after use; SKColor.Empty from ChooseColor leaves every mesh and
      // FColor unchanged.
      using (var colorPicker = AppStartup.dialogFactory.CreateStore())
      {
        var sk = colorPicker.ChooseColor(FColor);
        kc = sk;
        if (kc != SKColor.Empty)
        {
          // The chosen colour goes to every mesh in the group, matching the first-mesh colour
          // LoadChildren reads back.
          foreach (var item in group.GetAllMeshes())
          {
            item.SetVisibleColor(kc);
          }

          FColor = kc;
        }
      }
      // Published whenever the group exists, whether or not a colour was chosen.
      MessageBus.GetInstance().Publish(new OptionFlags());
    }
  }
}
