/*
 * Routes pick results from the 3D view into selection, tool messages and context menus.
 * HandleClick handles a single click. It tries a helper tip in the 3D grid first. While a
 * non-default tool is active it then tries solids, flagged solids, pickable pins and the scale
 * layer; otherwise it falls back to plain selection through SelectById. Most of its branches end
 * by publishing OptionFlags on the MessageBus. HandleMultiSelect handles a box pick. SelectById
 * and DeselectOtherTypes share SceneState's collections and its preview and overlay flags, and the
 * nested PickMatcher carries the picked id into LINQ predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;

/// <summary>
/// Command element whose constructor sets its name, category, description and help text from lookup
/// tables; the pick work lives in its handlers.
/// </summary>
internal sealed class PickCommand : ElementBase2
{
    public PickCommand()
        : base(EncodedStringTable.LookupString(-2032649361))
    {
        SetCategory(EncodedStringTable.LookupString(-2032649357));
        SetDescription(EncodedStringTable.LookupString(-2032649357));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032649357);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032649357);
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    // The names the 3D view calls (AppHost.pickHandler): a click, and a box of picked ids.
    public void HandlePick(uint pickId, MouseButtonKind button, InverseRay ray, int x, int y, int flags, long pressTicks) => HandleClick(pickId, button, ray, x, y, flags, pressTicks);

    public void HandlePick(HashSet<uint> pickIds, InverseRay ray) => HandleMultiSelect(pickIds, ray);

    public void HandleClick(uint pickId, MouseButtonKind button, InverseRay ray, int x, int y, int flags, long pressTicks)
    {
        // PickMatcher holds the id so that its predicate methods can be passed as method groups to
        // Where, FirstOrDefault and Count below.
        PickMatcher id = new PickMatcher();
        id.TargetId = pickId;
        // With no overlay and no preview shown, a left click calls wxd(false) before any lookup,
        // but only with the default tool or a hidden active mode.
        if (!SceneState.IsOverlayVisible())
        {
            if (!SceneState.IsPreviewVisible() && button == MouseButtonKind.ButtonLeft)
            {
                if (!SceneState.HasNonDefaultTool() || SceneState.activeMode.GetIsHidden())
                {
                    AppHost.log.wxd(false);
                }
            }
        }
        // A helper tip in the 3D grid takes priority over everything else: it is selected through
        // the undo history, and the click then goes straight to OptionFlags.
        HelperTip tip = AppStartup.GetMainWindow().SceneView.grid3D.FindById(id.TargetId);
        if (tip != null)
        {
            SceneState.undoHistory.RunStep(new ItemSelection(tip), false);
        }
        else if (SceneState.HasNonDefaultTool())
        {
            // LayerInfo is published for every tool click, before any solid is matched.
            MessageBus.GetInstance().Publish(new LayerInfo(x, y, flags, ray));
            // Only mesh, matrix, bitmap and model layers are searched; the first group that owns
            // the id or contains it as an identifier wins.
            ObjectGroup group = SceneState.stlObjects.Where((ObjectGroup s) => s.GetAlignment() == DisplayLayer.FMesh ||
                                                                              s.GetAlignment() == DisplayLayer.FMatrix ||
                                                                              s.GetAlignment() == DisplayLayer.FBitmap ||
                                                                              s.GetAlignment() == DisplayLayer.FModel).FirstOrDefault(id.MatchesSolid);
            if (group != null)
            {
                group.OwnsIndex(id.TargetId);
                group.ContainsIdentifier(id.TargetId);
                group.HasAttachedTarget(id.TargetId);
                // Model, matrix and bitmap groups get one SelectionEvent; the remaining cases
                // below apply only to mesh groups.
                if (group.GetAlignment() == DisplayLayer.FModel || group.GetAlignment() == DisplayLayer.FMatrix || group.GetAlignment() == DisplayLayer.FBitmap)
                {
                    MessageBus.GetInstance().Publish(new SelectionEvent(x, y, flags, group, id.TargetId, ray));
                }
                else if (group.OwnsIndex(id.TargetId))
                {
                    MessageBus.GetInstance().GetStickyCount();
                    MessageBus.GetInstance().ClearSticky();
                    // A missing triangle and a ray that misses it both return early, so neither
                    // SliceInfo nor OptionFlags is published.
                    Triangle6 triangle = group.FindPointById(id.TargetId, true);
                    if (triangle == null)
                    {
                        return;
                    }
                    Vector33? hit = CurveMath.RaycastTriangles(triangle, ray);
                    if (!hit.HasValue)
                    {
                        return;
                    }
                    Vector33 normal = triangle.GetNormal();
                    // SliceInfo carries the hit point, the face normal, the triangle and its layer
                    // for the active tool.
                    MessageBus.GetInstance().Publish(new SliceInfo(x, y, flags, group, hit.Value, normal, triangle, triangle.GetLayer(), ray));
                }
                else if (group.ContainsIdentifier(id.TargetId))
                {
                    // The first child that has the id decides the path: a support lattice yields a
                    // picked point and its Guid, and anything else is resolved to a mesh face.
                    AttachedObjectGroup attached = group.GetChildren().Where(id.MatchesSubElement).FirstOrDefault();
                    if (attached is SupportLattice lattice)
                    {
                        Vector33? point = lattice.PickPoint(ref ray, id.TargetId, out Guid pointId);
                        MessageBus.GetInstance().Publish(new ScreenRequest(group, lattice, id.TargetId, point, pointId));
                    }
                    else
                    {
                        MeshModel mesh = group.FindShapeById(id.TargetId);
                        if (mesh != null)
                        {
                            int localIndex = mesh.ToLocalIndex(id.TargetId);
                            // A negative local index means nothing is raycast or published for
                            // this id.
                            if (localIndex > -1)
                            {
                                Vector33? faceHit = CurveMath.RaycastTriangles(mesh.CreateFace(localIndex, group.Id), ray);
                                if (faceHit.HasValue)
                                {
                                    MessageBus.GetInstance().Publish(new ObjectContext(group, attached, faceHit.Value, mesh));
                                }
                            }
                        }
                    }
                }
                else
                {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032649384));
                }
            }
            else if (SceneState.stlObjects.Count(id.HasFlagOnSolid) > 0)
            {
                // Solids with an attached target for the id are tried only when no layer group
                // matched, and only the first such solid is used.
                ObjectGroup flagged = SceneState.stlObjects.FirstOrDefault(id.IsSelectedSolid);
                // A flagged solid without PartSupports has nothing to match against, so the click ends
                // here without OptionFlags.
                if (flagged == null || flagged.PartSupports == null)
                {
                    return;
                }
                // With the selection task active, the first PartSupports object that has the pick
                // is selected through the undo history.
                if (SceneState.IsToolOfType(typeof(SelectionTask)))
                {
                    Node node = flagged.PartSupports.GetObjects().Where(id.MatchesEdge).FirstOrDefault();
                    if (node != null)
                    {
                        SceneState.undoHistory.RunStep(new TreeItemAdapter(flagged, node), false);
                    }
                }
                else if (SceneState.IsToolOfType(typeof(ObjectMarkPage)))
                {
                    // With the mark page active, each operation carrying the id toggles its lock,
                    // except that a locked one is unlocked only while the preview is shown. count
                    // includes every matching operation, changed or not, so a refresh is published
                    // whenever at least one matches.
                    int count = 0;
                    foreach (ModelItem item in flagged.PartSupports.GetOperations())
                    {
                        if (item.ContainsFlag(id.TargetId))
                        {
                            if (item.IsLocked())
                            {
                                if (SceneState.IsPreviewVisible())
                                {
                                    item.SetLocked(false);
                                }
                            }
                            else
                            {
                                item.SetLocked(true);
                            }
                            count++;
                        }
                    }
                    if (count > 0)
                    {
                        MessageBus.GetInstance().Publish(new RefreshEvent());
                    }
                }
            }
            else if (AppStartup.GetMainWindow().SceneView.pickableItems.Count > 0)
            {
                // The loop has no break, so when several pins report the id the last one in the
                // list is picked.
                NotePin picked = null;
                foreach (NotePin item in AppStartup.GetMainWindow().SceneView.pickableItems)
                {
                    if (((IPickable)item).HasPick(id.TargetId))
                    {
                        picked = item;
                    }
                }
                if (picked != null)
                {
                    // Every entry gets SetActive(false) before the pick gets SetActive(true), so the true
                    // call always comes last.
                    AppStartup.GetMainWindow().SceneView.pickableItems.ForEach(delegate (NotePin other)
                    {
                        other.SetActive(false);
                    });
                    picked.SetActive(true);
                    SceneState.objectSelection.CommitSelection();
                }
            }
            else if (AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangleCount() > 0)
            {
                // The scale layer is tried last; a triangle found there is published with the
                // screen position as a PlacedItem.
                Triangle6 triangle = AppStartup.GetMainWindow().SceneView.scaleLayer.FindById(id.TargetId, null);
                if (triangle != null)
                {
                    MessageBus.GetInstance().Publish(new PlacedItem(triangle, x, y, flags));
                }
            }
        }
        else
        {
            // Default-tool click: SelectById also searches children, and returns null when nothing
            // owns the id or every owner was toggled off in preview.
            object picked = SelectById(id.TargetId, true);
            if (picked == null)
            {
                // With nothing selected, a print job holding the id as a layer gets that layer
                // selected instead.
                PrintJob job = SceneState.extraObjects.FirstOrDefault(id.MatchesLink);
                if (job != null)
                {
                    job.SelectLayer(id.TargetId);
                    // Ticks are 100 ns units, so the millisecond setting is multiplied by 10000.
                    // With 300 ms, the menu opens only if the current time is less than 3,000,000
                    // ticks after pressTicks.
                    if (SceneState.GetSettings().ContextMenuEnabled && button == MouseButtonKind.ButtonRight && DateTime.Now.Ticks - pressTicks < SceneState.GetSettings().ContextMenuRightClickSpeedMs * 10000)
                    {
                        AppStartup.GetMainWindow().ShowDataContextMenu(x, y);
                    }
                    if (button == MouseButtonKind.ButtonLeft && SceneState.viewMode == LayoutMode.ConstructingTrimmingSurfaces)
                    {
                        // In the trimming-surface mode a left click also sets the layer resolution
                        // from the ray origin's X and Y.
                        job.SetLayerResolution(id.TargetId, ray.Origin.Xy());
                    }
                }
                else
                {
                    // Right clicking empty space with RightClickLastCommand set calls EndPick and
                    // stops without OptionFlags.
                    if (button == MouseButtonKind.ButtonRight && SceneState.GetSettings().RightClickLastCommand)
                    {
                        AppHost.EndPick();
                        return;
                    }
                    // A left click on empty space with neither overlay nor preview shown calls
                    // wxd(true); every empty-space case returns before OptionFlags.
                    if (button == MouseButtonKind.ButtonLeft && !SceneState.IsOverlayVisible() && !SceneState.IsPreviewVisible())
                    {
                        AppHost.log.wxd(true);
                    }
                    return;
                }
            }
            else
            {
                if (button == MouseButtonKind.ButtonRight)
                {
                    if (picked is ObjectGroup)
                    {
                        AppHost.log.wxd(false);
                    }
                    // After the deselect or outside preview, picked is replaced by this second call's
                    // result, and the type checks below use that value. A null result reaches
                    // neither branch.
                    if (picked is ObjectGroup || !SceneState.IsPreviewVisible())
                    {
                        picked = SelectById(id.TargetId, true);
                    }
                }
                // The selection is committed once here for every non-null pick, before the type
                // checks.
                SceneState.objectSelection.CommitSelection();
                // Solid groups other than SliceObject, GcodeFileDisplay and SvgFileDisplay get the
                // object menu, the loh refresh and a face hit.
                if (picked is ObjectGroup && !(picked is SliceObject) && !(picked is GcodeFileDisplay) && !(picked is SvgFileDisplay) && !(picked is GcodeFileDisplay))
                {
                    if (SceneState.GetSettings().ContextMenuEnabled && button == MouseButtonKind.ButtonRight && DateTime.Now.Ticks - pressTicks < SceneState.GetSettings().ContextMenuRightClickSpeedMs * 10000)
                    {
                        AppStartup.GetMainWindow().ShowObjectContextMenu(x, y);
                    }
                    if (button == MouseButtonKind.ButtonLeft && AppStartup.GetMainWindow().HasNoActiveTool())
                    {
                        AppHost.loh.Refresh(new EventArgs());
                    }
                    ObjectGroup group = (ObjectGroup)picked;
                    // As in the tool path, a missing triangle or a missed ray returns before
                    // OptionFlags.
                    Triangle6 triangle = group.FindPointById(id.TargetId, true);
                    if (triangle == null)
                    {
                        return;
                    }
                    Vector33? hit = CurveMath.RaycastTriangles(triangle, ray);
                    if (!hit.HasValue)
                    {
                        return;
                    }
                    Vector33 value = hit.Value;
                    Vector33 normal = triangle.GetNormal();
                    MessageBus.GetInstance().Publish(new SliceInfo(x, y, flags, group, value, normal, triangle, triangle.GetLayer(), ray));
                }
                else if (picked is AttachedObjectGroup)
                {
                    // Attached child groups use max for the quick right-click menu, and loi
                    // instead of loh on a left click.
                    if (SceneState.GetSettings().ContextMenuEnabled && button == MouseButtonKind.ButtonRight && DateTime.Now.Ticks - pressTicks < SceneState.GetSettings().ContextMenuRightClickSpeedMs * 10000)
                    {
                        AppStartup.GetMainWindow().max(x, y);
                    }
                    if (button == MouseButtonKind.ButtonLeft && AppStartup.GetMainWindow().HasNoActiveTool())
                    {
                        AppHost.loi.Refresh(new EventArgs());
                    }
                }
            }
        }
        // Reached by a helper-tip pick, by every tool branch that does not return early, and by
        // default-tool picks that selected something or hit a print job.
        MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
    }

    /// <summary>
    /// Box or multi pick: the tool, the overlay child pass or plain selection handles all ids, and
    /// CommitSelection always runs once at the end.
    /// </summary>
    public void HandleMultiSelect(HashSet<uint> pickIds, InverseRay ray)
    {
        // Mirrors the start of a single click: with neither overlay nor preview shown, wxd(false)
        // runs first.
        if (!SceneState.IsOverlayVisible() && !SceneState.IsPreviewVisible())
        {
            AppHost.log.wxd(false);
        }
        if (SceneState.HasNonDefaultTool())
        {
            // An active tool gets all ids at once in one CodepointFilter, and nothing is selected
            // here.
            MessageBus.GetInstance().Publish(new CodepointFilter(pickIds, ray));
        }
        else if (SceneState.IsOverlayVisible())
        {
            // In the overlay each id is matched only against visible children of visible mesh
            // groups. AddOnce keeps a child once in the list even when several ids select it, so
            // LicenseRecordList names each child a single time.
            List<AttachedObjectGroup> selected = new List<AttachedObjectGroup>();
            foreach (uint pickId in pickIds)
            {
                foreach (ObjectGroup group in from s in SceneState.stlObjects
                                              where s.IsShown
                                              where s.GetAlignment() == DisplayLayer.FMesh
                                              select s)
                {
                    foreach (AttachedObjectGroup child in from c in @group.GetChildren()
                                                          where c.IsShown
                                                          select c)
                    {
                        if (child.HasObjectWithId(pickId))
                        {
                            child.Select(pickId);
                            ListUtil.AddOnce<AttachedObjectGroup>(selected, child);
                        }
                    }
                }
            }
            MessageBus.GetInstance().Publish(new LicenseRecordList(selected));
        }
        else
        {
            foreach (uint pickId in pickIds)
            {
                // Without a tool or overlay, each id goes through SelectById without children, and
                // its return value is not used.
                SelectById(pickId, false);
            }
        }
        SceneState.objectSelection.CommitSelection();
    }

    /// <summary>
    /// Deselects every selected group and child whose runtime type differs from keepType, so an
    /// overlay or preview pick leaves one type selected; a subclass of keepType counts as
    /// different.
    /// </summary>
    private void DeselectOtherTypes(Type keepType)
    {
        foreach (ObjectGroup group in SceneState.stlObjects)
        {
            if (group.GetSelected() && !group.GetType().IsEquivalentTo(keepType))
            {
                group.Deselect(0u);
            }
            foreach (AttachedObjectGroup child in group.GetChildren())
            {
                if (child.GetSelected() && !child.GetType().IsEquivalentTo(keepType))
                {
                    child.Deselect(0u);
                }
            }
        }
    }

    /// <summary>
    /// Offers the id to every owner in turn: linked copies first, then solid groups and, with
    /// includeChildren, their children. result is overwritten on each selection, so the last owner
    /// selected is returned. If a group and one of its children both hold the id, the child is
    /// returned unless it was toggled off.
    /// </summary>
    private object SelectById(uint pickId, bool includeChildren)
    {
        object result = null;
        foreach (FLinkedCopy copy in SceneState.linkedCopies)
        {
            if (!copy.OwnsIndex(pickId))
            {
                continue;
            }
            // In preview, picking an already selected copy toggles it off and commits at once;
            // that copy is not returned.
            if (SceneState.IsPreviewVisible() && copy.IsSelected(pickId))
            {
                copy.Deselect(0u);
                SceneState.objectSelection.CommitSelection();
                continue;
            }
            // In overlay or preview mode, selecting a copy first clears the selections of other
            // types.
            if (SceneState.IsOverlayVisible() || SceneState.IsPreviewVisible())
            {
                DeselectOtherTypes(copy.GetType());
            }
            result = copy;
            copy.OnSelected(pickId);
        }
        foreach (ObjectGroup group in SceneState.stlObjects)
        {
            if (group.OwnsIndex(pickId))
            {
                // A sticky ChangedMessage2 is set for each group or child that holds the id,
                // whether it is then selected or toggled off.
                MessageBus.GetInstance().SetSticky(new ChangedMessage2());
                // Unlike the copy loop, the toggle-off branch here does not skip the children, so
                // a child with the same id can still be selected.
                if (SceneState.IsPreviewVisible() && group.HasSelectedId(pickId))
                {
                    group.Deselect(0u);
                    SceneState.objectSelection.CommitSelection();
                }
                else
                {
                    if (SceneState.IsOverlayVisible() || SceneState.IsPreviewVisible())
                    {
                        DeselectOtherTypes(group.GetType());
                    }
                    result = group;
                    group.OnSelected(pickId);
                }
            }
            if (!includeChildren)
            {
                continue;
            }
            foreach (AttachedObjectGroup child in group.GetChildren())
            {
                if (child.HasObjectWithId(pickId))
                {
                    MessageBus.GetInstance().SetSticky(new ChangedMessage2());
                    if (SceneState.IsPreviewVisible() && child.HasSelectedId(pickId))
                    {
                        // Children are deselected with the id itself, while groups and copies pass
                        // 0.
                        child.Deselect(pickId);
                        SceneState.objectSelection.CommitSelection();
                        continue;
                    }
                    if (SceneState.IsOverlayVisible() || SceneState.IsPreviewVisible())
                    {
                        DeselectOtherTypes(child.GetType());
                    }
                    result = child;
                    child.Select(pickId);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Holds the clicked id so that each predicate can be passed to LINQ as a method group.
    /// </summary>
    private sealed class PickMatcher
    {
        public uint TargetId;

        /// <summary>
        /// A group matches when it owns the id as an index or, failing that, contains it as an
        /// identifier.
        /// </summary>
        internal bool MatchesSolid(ObjectGroup group)
        {
            if (!group.OwnsIndex(TargetId))
            {
                return group.ContainsIdentifier(TargetId);
            }
            return true;
        }

        internal bool MatchesSubElement(AttachedObjectGroup child)
        {
            return child.HasObjectWithId(TargetId);
        }

        internal bool HasFlagOnSolid(ObjectGroup group)
        {
            return group.HasAttachedTarget(TargetId);
        }

        internal bool IsSelectedSolid(ObjectGroup group)
        {
            return group.HasAttachedTarget(TargetId);
        }

        internal bool MatchesEdge(Node node)
        {
            return node.HasPick(TargetId);
        }

        internal bool MatchesLink(PrintJob job)
        {
            return job.HasLayer(TargetId);
        }
    }
}
