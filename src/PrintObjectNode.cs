/*
 * Tree node that mirrors one RenderContext object and keeps its subtree in step with that object's
 * children. It sorts them into a components node and four category nodes. It also caches
 * visibility, part type, colour, error, index and print-profile state, which five icon columns
 * read through delegates each time they draw. The constructor builds the category nodes and then
 * calls Populate, which can be called again later to resync: it updates nodes that match by id,
 * adds new ones and removes those whose ids are gone. Icon clicks look up the loaded model in
 * AppSettings.LoadedModels by FObjectId, change it, update the cached field and post a
 * ChangedMessage on the EventBus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTreeListObjects;
using FCore.objects;
using FCore.pelleria;
using FCore.fobject;
using SkiaSharp;

internal sealed class PrintObjectNode : FTreeNode
{
    private bool _FVisible;
    private ItemKind3 _FPartType;
    private SKColor _FColor;
    private bool _FHasErrors;
    private bool _FCreatingIndices;
    private Guid _FPrintProfileId;
    /// <summary>
    /// Holds one ParentTreeNode per child returned by the EditableObject cast's GetChildren; the
    /// four nodes below hold ObjectNode2 entries taken from objekt.GetChildren() and sorted by item
    /// type.
    /// </summary>
    private FTreeNode components = new FTreeNode(ResourceStrings2.ComponentsTitle(), null);
    private FTreeNode _models = new FTreeNode(ResourceStrings2.ModelsTitle(), null);
    private FTreeNode _platesP = new FTreeNode(ResourceStrings2.PlatesTitle(), null);
    private FTreeNode _pilesP = new FTreeNode(ResourceStrings2.PilesTitle(), null);
    private FTreeNode _wallsP = new FTreeNode(ResourceStrings2.WallsTitle(), null);

    public PrintObjectNode(RenderContext objekt) : base(objekt.Name, objekt.Id)
    {
        // Category nodes must be attached before Populate runs, because Populate fills and prunes
        // them through base.FChildren; the Add order also fixes their order among this node's
        // children.
        Add(components);
        Add(_models);
        Add(_wallsP);
        Add(_platesP);
        Add(_pilesP);
        Populate(objekt);

        FIcon1 = new FTreeIcon( // VIEW ICON
                    imageCreate: VisibilityIcon,
                    tooltipText: VisibilityState,
                    click: ToggleVisible,
                    contextItems: ResourceStrings2.VisibilityMenu(),
                    contextTitle: null
                    );
        // Shows the visible glyph only for a Part that is visible; clicking opens the object
        // editor.
        FIcon2 = new FTreeIcon(
                    imageCreate: () =>
                    {
                        if (FPartType == ItemKind3.Part && FVisible == true)
                        {
                            return TypeHelper.GetIcon(typeof(VisibleGlyph), null);
                        }
                        else
                        {
                            return TypeHelper.GetIcon(typeof(CrossGlyph), null);
                        }
                    },
                    tooltipText: VisibilityText,
                    click: EditObject,
                    contextItems: ResourceStrings2.EditMenu(),
                    contextTitle: null
                    );
        FIcon3 = new FTreeIcon( // COLOR ICON
                    imageCreate: PartIcon,
                    tooltipText: ColorName,
                    click: ApplyColor,
                    contextItems: ResourceStrings2.ColorMenu(),
                    contextTitle: null
                    );
        FIcon4 = new FTreeIcon(
                    imageCreate: ProfileIcon,
                    tooltipText: ProfileLabel,
                    click: ChangePrintProfile,
                    contextItems: ResourceStrings2.ProfileMenu(),
                    contextTitle: ResourceStrings2.ProfileMenuTitle()
                    );
        // Tooltip priority matches PartTypeIcon: non-Part first, then index creation, then errors.
        // This icon has no click handler, only a context menu.
        FIcon5 = new FTreeIcon(
                    imageCreate: PartTypeIcon,
                    tooltipText: () =>
                    {
                        if (FPartType != ItemKind3.Part) { return ResourceStrings.GetString(1582385936); }
                        if (FCreatingIndices) { return ResourceStrings.GetString(1582386109); }
                        if (FHasErrors) { return ResourceStrings.GetString(1582536326); }
                        return ResourceStrings.GetString(1582385936);
                    },
                    click: null,
                    contextItems: ResourceStrings2.StatusMenu(),
                    contextTitle: ResourceStrings2.StatusMenuTitle()
                    );
        this.FTreeIcons.Add(FIcon1);
        this.FTreeIcons.Add(FIcon2);
        this.FTreeIcons.Add(FIcon3);
        this.FTreeIcons.Add(FIcon4);
        this.FTreeIcons.Add(FIcon5);
    }
    /// <summary>
    /// Setting FVisible or FPartType calls no OnPropertyChanged, unlike the four properties below.
    /// </summary>
    public bool FVisible { get { return _FVisible; } set { _FVisible = value; } }
    public ItemKind3 FPartType { get { return _FPartType; } set { _FPartType = value; } }
    public SKColor FColor { get { return _FColor; } set { _FColor = value; OnPropertyChanged(ResourceStrings.GetString(1582386039)); } }
    public bool FHasErrors { get { return _FHasErrors; } set { _FHasErrors = value; OnPropertyChanged(ResourceStrings.GetString(1582386120)); } }
    public bool FCreatingIndices { get { return _FCreatingIndices; } set { _FCreatingIndices = value; OnPropertyChanged(ResourceStrings.GetString(1582386171)); } }
    public Guid FPrintProfileId { get { return _FPrintProfileId; } set { _FPrintProfileId = value; OnPropertyChanged(ResourceStrings.GetString(1582386026)); } }


    /// <summary>
    /// Resyncs every cached field from objekt, then reconciles the child nodes, so it is safe to
    /// call repeatedly on the same node.
    /// </summary>
    public void Populate(RenderContext objekt)
    {
        FVisible = objekt.Visible;
        FPartType = objekt.GetMode();
        // Black is the fallback for an object with no children; otherwise the first child's colour
        // stands for the whole object.
        FColor = SKColors.Black;
        if (((EditableObject)objekt).GetChildren().Count > 0)
        {
            FColor = ((EditableObject)objekt).GetChildren().First().GetColor();
        }

        this.FSelected = objekt.IsMarked();
        FCreatingIndices = objekt.IsInverted();
        FPrintProfileId = objekt.PrintProfileId;
        // Reset before the loop so errors left over from an earlier Populate call do not persist.
        FHasErrors = false;

        foreach (var item in ((EditableObject)objekt).GetChildren())
        {
            // Looks up the node by GetId, so on a second call an existing component is renamed
            // rather than added twice.
            var _o1 = components.FChildren.FirstOrDefault(a => a.FObjectId == item.GetId());
            if (_o1 != null)
            {
                ((ParentTreeNode)_o1).BuildName(item);
            }
            else
            {
                components.Add(new ParentTreeNode(item, objekt.Id));
            }
            // The flag was cleared above, so only this call's errors set it.
            if (item.CreaseEdges != null)
            {
                // A null CreaseEdges skips the check; otherwise any non-empty crease, seam or
                // selected-face collection marks the node as having errors.
                if (item.CreaseEdges.Count > 0 || item.SeamEdges.Count > 0 || item.SelectedFaces.Count > 0)
                {
                    FHasErrors = true;
                }
            }
        }

        // Category nodes are filled only while the child count is below maxChildrenToList; at or
        // above that limit the ObjectNode2 entries already present are neither updated nor pruned
        // as ObjectNode2.
        if (objekt.GetChildren().Count < maxChildrenToList)
        {
            foreach (var item in objekt.GetChildren())
            {
                FTreeNode cTreeNode = null;

                // The first matching test wins. For example, a FileItem goes under plates, and any
                // type not listed falls through to models.
                if (item is FileItem)
                {
                    cTreeNode = _platesP;
                }
                else if (item is PropertyBlock || item is EmptyPropertyList)
                {
                    cTreeNode = _wallsP;
                }
                else if (item is DrainagePlug)
                {
                    cTreeNode = _pilesP;
                }
                else
                {
                    cTreeNode = _models;
                }
                // The match is looked up only inside the chosen category, so an item that has
                // moved to another category would get a new node there.
                var _o = cTreeNode.FChildren.FirstOrDefault(a => a.FObjectId == item.Id);

                if (_o != null)
                {
                    ((ObjectNode2)_o).Populate(item);
                }
                else
                {
                    cTreeNode.Add(new ObjectNode2(item));
                }
            }
        }

        // Prune pass over every category node. ToList takes a snapshot so removing from
        // item.FChildren does not disturb the enumeration.
        foreach (var item in base.FChildren)
        {
            if (item.FChildren.Count != 0)
            {
                foreach (var item2 in item.FChildren.ToList())
                {
                    var ob2 = item2 as ObjectNode2;
                    if ((ob2 != null) && objekt.GetChildren().Count < maxChildrenToList)
                    {
                        // A count of zero means no child of objekt still has this id, so the stale
                        // node is dropped.
                        var _o = objekt.GetChildren().Where(a => a.Id == ob2.FObjectId).Count();
                        if (_o == 0) { item.FChildren.Remove(ob2); }
                    }
                    else
                    {
                        var ob = item2 as ParentTreeNode;
                        if (ob != null)
                        {
                            // Uses the same GetId key that the components loop matched on when
                            // adding.
                            var _o = ((EditableObject)objekt).GetChildren().Where(a => a.GetId() == ob.FObjectId).Count();
                            if (_o == 0) { item.FChildren.Remove(ob); }
                        }

                    }
                }
            }
        }

        base.Update(objekt.Name);
    }
    /// <summary>
    /// Selection is toggled before the base click handling runs.
    /// </summary>
    public override void Click()
    {
        ToggleSelection();
        base.Click();
    }

    /// <summary>
    /// Non-Part objects get a blank glyph; a Part gets an 18×18 swatch of its cached colour, drawn
    /// with the last flag false, unlike the profile swatch.
    /// </summary>
    public SKBitmap PartIcon()
    {
        if (FPartType != ItemKind3.Part)
        {
            return TypeHelper.GetIcon(typeof(BlankGlyph), null);
        }
        else
        {
            return BitmapHelpers.CreateShapeIcon(FColor, 18, 18, false);
        }
    }
    /// <summary>
    /// For a Part, shows the cached colour as hex text.
    /// </summary>
    public string ColorName()
    {
        if (FPartType != ItemKind3.Part) { return ResourceStrings.GetString(1582385936); }

        return BitmapHelpers.ToHexString(FColor);
    }
    public string VisibilityText()
    {
        if (FPartType == ItemKind3.Part && FVisible == true)
        {
            return ResourceStrings.GetString(1582386144);
        }
        return ResourceStrings.GetString(1582386066);
    }
    /// <summary>
    /// On a machine with at most one material there is no profile to show; otherwise the raw Guid
    /// text is returned.
    /// </summary>
    public string ProfileLabel()
    {
        if (AppSettings.GetSelectedMachine().MaterialCount <= 1) { return ResourceStrings.GetString(1582385936); }

        return FPrintProfileId.ToString();
    }
    public SKBitmap VisibilityIcon()
    {
        if (FVisible)
        {
            return TypeHelper.GetIcon(typeof(ArcGaugeDrawing), null);
        }
        else
        {
            return TypeHelper.GetIcon(typeof(TargetGlyph), null);
        }
    }
    /// <summary>
    /// Appends the bool's text, True or False, to a resource prefix.
    /// </summary>
    public string VisibilityState()
    {
        return ResourceStrings.GetString(1582386139) + FVisible.ToString();
    }
    /// <summary>
    /// Priority order: non-Part gives a blank glyph, then creating indices, then errors, and
    /// otherwise blank.
    /// </summary>
    public SKBitmap PartTypeIcon()
    {
        if (FPartType != ItemKind3.Part) { return TypeHelper.GetIcon(typeof(BlankGlyph), null); }

        if (FCreatingIndices) { return TypeHelper.GetIcon(typeof(DiagramIcon), null); }

        if (FHasErrors) { return TypeHelper.GetIcon(typeof(TriangleMarkerLayer), null); }

        return TypeHelper.GetIcon(typeof(BlankGlyph), null);
    }
    /// <summary>
    /// Returns a blank glyph for single-material machines. It returns the marker glyph when the id
    /// is empty or not found in the machine's printprofiles, and otherwise a swatch in that
    /// profile's colour.
    /// </summary>
    public SKBitmap ProfileIcon()
    {
        if (AppSettings.GetSelectedMachine().MaterialCount <= 1) { return TypeHelper.GetIcon(typeof(BlankGlyph), null); }

        if (FPrintProfileId.Equals(Guid.Empty)) { return TypeHelper.GetIcon(typeof(SelectedSupportGenerator), null); }

        var pm = AppSettings.GetSelectedMachine().printprofiles.FirstOrDefault(a => a.PId.Equals(FPrintProfileId));
        if (pm == null) { return TypeHelper.GetIcon(typeof(SelectedSupportGenerator), null); }

        return BitmapHelpers.CreateShapeIcon(pm.GetSkColor(), 18, 18, true);
    }

    public void ToggleSelection()
    {
        // Hidden nodes cannot be selected or deselected.
        if (FVisible == false)
        {
            return;
        }
        // The call runs only when shadows and axes are both disabled.
        if (!AppSettings.GetShadowEnabled() && !AppSettings.GetAxesVisible()) { CommandRegistry.adle.rdp(false); }

        var objekt = AppSettings.LoadedModels.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (objekt != null)
        {
            // Toggles on the model's own IsMarked state rather than on FSelected, then copies the
            // result into FSelected.
            if (objekt.IsMarked())
            {
                objekt.Deselect(0u);
                FSelected = false;
            }
            else
            {
                objekt.Select(0u);
                FSelected = true;
            }
        }


        // A linked copy with the same id is notified even when no loaded model matched.
        FLinkedCopy gy = AppSettings.LinkedCopies.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (gy != null)
        {
            gy.OnSelected(0u);
        }

        EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
    }
    /// <summary>
    /// Flips visibility on the model and the cache together. They stay in step only if they matched
    /// before the click.
    /// </summary>
    public void ToggleVisible()
    {
        var _o1 = AppSettings.LoadedModels.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (_o1 != null)
        {
            // A visible model that is marked is deselected before being hidden, so no hidden model
            // stays selected.
            if (_o1.Visible == true && _o1.IsMarked()) { _o1.Deselect(0u); }
            _o1.Visible = !_o1.Visible;
            FVisible = !FVisible;
        }

        // View options, model totals and print state are refreshed even when no model was found.
        AppSettings.ViewOptions.Update();
        AppSettings.ComputeModelTotals();
        AppSettings.RefreshPrintState();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
        return;
    }
    /// <summary>
    /// Does nothing if the model is no longer loaded.
    /// </summary>
    public void EditObject()
    {
        var _o1 = AppSettings.LoadedModels.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (_o1 != null)
        {
            CommandRegistry.ObjectEditor.Edit(_o1);
        }

        return;
    }

    /// <summary>
    /// Opens a colour mapper seeded with the cached colour. The using block disposes the mapper
    /// once it is done.
    /// </summary>
    public void ApplyColor()
    {
        SKColor color = default;
        var _o1 = AppSettings.LoadedModels.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (_o1 != null)
        {
            using (IColorMapper mapper = AppHost.Services.CreateColorMapper())
            {
                color = mapper.MapColor(FColor);
                // SKColor.Empty means no colour was chosen: children and cache keep their colour,
                // though the ChangedMessage is still posted.
                if (color != SKColor.Empty)
                {
                    foreach (var item in ((EditableObject)_o1).GetChildren())
                    {
                        // Every child of the model gets the new colour, which matches Populate
                        // reading the first child's colour back.
                        item.SetColorSafe(color);
                    }
                    FColor = color;
                }
            }
            EventBus.Instance().Register(new ChangedMessage());
        }
        return;
    }

    public void ChangePrintProfile()
    {
        // Profile changes are ignored on machines with at most one material.
        if (AppSettings.GetSelectedMachine().MaterialCount <= 1) { return; }

        var _o1 = AppSettings.LoadedModels.FirstOrDefault(a => a.Id.Equals(FObjectId));
        if (_o1 != null)
        {
            List<PrintProfile> list1 = new List<PrintProfile> { };
            // Candidates are the current print profile, plus the pending one when it exists and
            // has a different PId. For example, if pending equals current, only one profile is
            // offered.
            list1.Add(AppSettings.GetPrintProfile());
            if (AppSettings.PendingPrintProfile != null)
            {
                if (!AppSettings.GetPrintProfile().PId.Equals(AppSettings.PendingPrintProfile.PId))
                {
                    list1.Add(AppSettings.PendingPrintProfile);
                }
            }

            var frm0 = new PrintProfileSelector(AppHost.Services.FormatTitle(ResourceStrings.GetString(1582385924), true), list1, FPrintProfileId);
            frm0.Execute();
            // A null selection leaves the model and cache unchanged.
            if (frm0.SelectedProfile != null)
            {
                // The model's profile id and note are set together, then the cache is updated so
                // ProfileIcon and ProfileLabel reflect the new choice.
                _o1.PrintProfileId = frm0.SelectedProfile.PId;
                _o1.SetNote(frm0.SelectedProfile.PUniqueKey);
                FPrintProfileId = frm0.SelectedProfile.PId;
            }

            EventBus.Instance().Register(new ChangedMessage());
        }
        return;
    }
}
