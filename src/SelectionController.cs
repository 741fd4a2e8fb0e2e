/*
 * Turns viewport picks into selection changes, tool actions and events. HandleClick receives one
 * picked id with the mouse button, pick ray, screen position and press time. It first tries the
 * document's item models, then branches on design mode: design mode publishes hit and pick events
 * or applies the active binding or lock tool, while other modes select through SelectById and may
 * open a context menu. HandleMultiSelect applies a set of ids at once. Both read the Ctrl and
 * Shift state from AppSettings, share the same cap on selectable ids, and invalidate the render
 * view after changing selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
#pragma warning disable CA1416

/// <summary>
/// Selection command whose two click handlers are called from the viewport with ids produced by the
/// renderer's picking.
/// </summary>
internal sealed class SelectionController : CommandBase
{
    #region Common Methods

    /// <summary>
    /// The base name and the text, tooltip, code and description all come from ResourceStrings by
    /// numeric key, and the last four read the same key.
    /// </summary>
    public SelectionController() : base(ResourceStrings.GetString(1582375130))
    {
        SetText(ResourceStrings.GetString(1582375166));
        SetToolTip(ResourceStrings.GetString(1582375166));
        SetImage(ResourceStrings2.SelectIcon());
    }

    public override string Code() => ResourceStrings.GetString(1582375166);

    public override string Description() => ResourceStrings.GetString(1582375166);

    /// <summary>
    /// Forwards to the base unchanged.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {

        base.OnChanged(e);
    }
    #endregion

    #region Selectable

    /// <summary>
    /// Returns early without publishing the final ChangedMessage when a needed triangle, ray hit or
    /// component list is missing, or when a non-design-mode click hits nothing.
    /// </summary>
    public void HandleClick(uint id, MouseButtonKind keys, Ray ray, int x, int y, int width, long timeTicks)
    {

        if (!AppSettings.IsControlDown())
        {
            if (!AppSettings.IsShiftDown() && keys == MouseButtonKind.Left)
            {
                CommandRegistry.EditModeCommand.SetEnabled(false);
            }
        }

        // Item models take priority: a match becomes the current context and all later branches
        // are skipped.
        var cmp = AppHost.Current().Document.ItemModels.FindById(id);
        if (cmp != null)
        {
            AppSettings.ContextManager.SetContext(new ContextPublisher(cmp), false);
        }
        else
        {
            if (AppSettings.IsDesignMode())
            {
                // Only default objects and slice documents (SLC, CLI, SVG) are hit-tested here. The
                // first whose layer, line or vertex ids contain the id wins.
                var obj = AppSettings.Objects.Where(args => args.Kind() == ItemKind3.Default || args.Kind() == ItemKind3.Slc || args.Kind() == ItemKind3.Cli || args.Kind() == ItemKind3.Svg)
                            .FirstOrDefault(args => args.MatchesLayerIndex(id) || args.HasComponentId(id) || args.HasVertexId(id));
                if (obj != null)
                {
                    // Slice documents hand the click on their curves to subscribers instead of
                    // being hit-tested per triangle.
                    if (obj.Kind() == ItemKind3.Slc || obj.Kind() == ItemKind3.Cli || obj.Kind() == ItemKind3.Svg)
                    {
                        EventBus.Instance().Publish<ObjectBinding>(new ObjectBinding(x, y, width, obj, id, ray));
                    }
                    else if (obj.MatchesLayerIndex(id))
                    {
                        // Pending state and highlights are cleared before the triangle test, so
                        // they are gone even when the ray then misses and the method returns
                        // early.
                        EventBus.Instance().ClearPending();
                        EventBus.Instance().ClearHighlights();
                        var copy = obj.GetTriangle(id, true);
                        if (copy == null)
                        {
                            return;
                        }
                        // The exact hit point comes from intersecting the ray with the picked
                        // triangle; together with the triangle's normal and index it fills
                        // DocumentLoadedArgs.
                        var trans = GeometryIntersection.IntersectRayTriangle(copy, ray);
                        if (!trans.HasValue)
                        {
                            return;
                        }
                        var hitPoint = trans.Value;
                        var normal = copy.GetNormal();

                        if (AppSettings.IsDesignMode())
                        {
                            EventBus.Instance().Publish<DocumentLoadedArgs>(new DocumentLoadedArgs(x, y, width, obj, hitPoint, normal, copy, copy.GetIndex(), ray));
                        }
                    }
                    else if (obj.HasComponentId(id) || obj.HasVertexId(id))
                    {
                        // A vertex id is replaced by the id of its line, so the child lookup and
                        // FindPathById both work on line ids.
                        if (obj.HasVertexId(id))
                        {
                            id = obj.GetLineIdFromVertex(id);
                        }

                        var line = obj.GetChildren().Where(args => args.MatchesLayerIndex(id)).FirstOrDefault();
                        var mat = obj.FindPathById(id);
                        if (mat != null)
                        {
                            // PickPoint projects the ray onto the path; the event is published
                            // only when it yields a point.
                            var props = mat.PickPoint(ray);
                            if (props.HasValue && AppSettings.IsDesignMode())
                            {
                                EventBus.Instance().Publish<PointPickedEvent>(new PointPickedEvent(obj, line, props.Value, mat));
                            }
                        }
                    }
                    else
                    {
                        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582375141));
                    }
                }
                else if (AppSettings.Objects.Count(args => args.HasComponentId(id)) > 0)
                {
                    obj = AppSettings.Objects.FirstOrDefault(args => args.HasComponentId(id));
                    if (obj == null || obj.Components == null)
                    {
                        return;
                    }

                    // With the binding tool, the first component matching the id becomes an
                    // ItemBinding context; with the lock tool, every drawable element matching it
                    // is locked, or unlocked when Shift is held.
                    if (AppSettings.IsToolActive(typeof(BindingTool)))
                    {
                        var gui = obj.Components.GetItems().Where(args => args.MatchesId(id)).FirstOrDefault();
                        if (gui != null)
                        {
                            AppSettings.ContextManager.SetContext(new ItemBinding(obj, gui), false);
                        }
                    }
                    else if (AppSettings.IsToolActive(typeof(LockTool)))
                    {
                        var count = 0;
                        foreach (DrawableElement arg in obj.Components.GetDrawableElements())
                        {
                            if (arg.MatchesLayerIndex(id))
                            {
                                arg.SetIsLocked(!AppSettings.IsShiftDown());
                                count++;
                            }
                        }

                        // LockChangedMessage goes out only when at least one element changed, so a
                        // click that matches no element publishes nothing.
                        if (count > 0)
                        {
                            EventBus.Instance().Publish<LockChangedMessage>(new LockChangedMessage());
                        }
                    }
                }
                else if (((IEnumerable<dynamic>)AppHost.Current().Document.Markers).Any(args => args.SourceId == id))
                {
                    foreach (var gos in AppHost.Current().Document.Markers)
                    {
                        if (gos.SourceId == id)
                        {
                            gos.SetOpen(true);
                        }
                    }
                }
                else if (AppHost.Current().Document.Triangles.GetCount() > 0)
                {
                    var obj2 = AppHost.Current().Document.Triangles.FindTriangle(id, null);
                    if (obj2 != null)
                    {
                        EventBus.Instance().Publish<TrianglePickedEvent>(new TrianglePickedEvent(obj2, x, y, width));
                    }
                }
            }
            else
            {
                // Outside design mode, selection runs through SelectById with children included,
                // and the returned item decides which menus and events follow.
                var picked = SelectById(id, true);
                if (picked != null)
                {
                    // On right-click the selection is run again for the same id unless Shift is
                    // held on a non-render item, and picked takes the new result.
                    if (keys == MouseButtonKind.Right)
                    {
                        if (picked is RenderContext)
                        {
                            CommandRegistry.EditModeCommand.SetEnabled(false);
                        }
                        if (picked is RenderContext || !AppSettings.IsShiftDown())
                        {
                            picked = SelectById(id, true);
                        }
                    }

                    AppSettings.RenderView.Invalidate();

                    // Slice, layer, SVG and reference objects are render contexts too but are left
                    // out here, so they get neither the object context menu nor the triangle hit
                    // event.
                    if (picked is RenderContext context && !(picked is SlcDocument) && !(picked is LayerModel2) && !(picked is SvgFileObject) && !(picked is ReferenceObject))
                    {
                        if (AppSettings.GetPreferences().ContextMenuEnabled && keys == MouseButtonKind.Right)
                        {
                            // Ticks are 100 ns, so the millisecond preference is scaled by 10000.
                            // With 250 ms the limit is 2,500,000 ticks; a call made 300 ms after
                            // the press (3,000,000 ticks) shows no menu. timeTicks must come from
                            // the same DateTime.Now clock.
                            if (DateTime.Now.Ticks - timeTicks < AppSettings.GetPreferences().ContextMenuRightClickSpeedMs * 10000)
                            {
                                AppHost.Current().ShowObjectContextMenu(x, y);
                            }
                        }

                        if (keys == MouseButtonKind.Left && AppHost.Current().IsInspectorOpen())
                        {
                            // With the inspector open, a left click notifies inspector subscribers
                            // through ObjectClicked.
                            CommandRegistry.ObjectClicked.Raise(new EventArgs());
                        }

                        var triangle = context.GetTriangle(id, true);
                        if (triangle == null)
                        {
                            return;
                        }
                        var hit = GeometryIntersection.IntersectRayTriangle(triangle, ray);
                        if (!hit.HasValue)
                        {
                            return;
                        }

                        EventBus.Instance().Publish<DocumentLoadedArgs>(new DocumentLoadedArgs(x, y, width, context, hit.Value, triangle.GetNormal(), triangle, triangle.GetIndex(), ray));
                    }
                    else if (picked is ChildItem)
                    {
                        if (AppSettings.GetPreferences().ContextMenuEnabled && keys == MouseButtonKind.Right)
                        {
                            if (DateTime.Now.Ticks - timeTicks < AppSettings.GetPreferences().ContextMenuRightClickSpeedMs * 10000)
                            {
                                AppHost.Current().ShowChildContextMenu(x, y);
                            }
                        }

                        if (keys == MouseButtonKind.Left && AppHost.Current().IsInspectorOpen())
                        {
                            CommandRegistry.ChildClicked.Raise(new EventArgs());
                        }
                    }
                }
                else
                {
                    // When no object or child claims the id, data items are tried; the first whose
                    // layer index matches is selected.
                    var data = AppSettings.DataItems.FirstOrDefault(args => args.MatchesLayerIndex(id));
                    if (data != null)
                    {
                        data.Select(id);
                        if (AppSettings.GetPreferences().ContextMenuEnabled && keys == MouseButtonKind.Right)
                        {
                            var elapsed = DateTime.Now.Ticks - timeTicks;
                            long limit = AppSettings.GetPreferences().ContextMenuRightClickSpeedMs * 10000;
                            if (elapsed < limit)
                            {
                                AppHost.Current().ShowDataContextMenu(x, y);
                            }
                        }

                        // In wireframe shading a left click also passes the ray origin, letting
                        // the data item refine the selection at that position.
                        if (keys == MouseButtonKind.Left && AppSettings.CurrentShadingMode == ShadingMode.Wireframe)
                        {
                            data.SelectAt(id, ray.Origin);
                        }
                    }
                    else
                    {
                        // A right-click on empty space with this preference set only raises
                        // RaiseCommandsChanged and stops.
                        if (keys == MouseButtonKind.Right && AppSettings.GetPreferences().RightClickLastCommand)
                        {
                            CommandRegistry.RaiseCommandsChanged();
                            return;
                        }

                        if (keys == MouseButtonKind.Left && !AppSettings.IsControlDown() && !AppSettings.IsShiftDown())
                        {
                            CommandRegistry.EditModeCommand.SetEnabled(true);
                        }
                        return;
                    }
                }
            }
        }

        // Reached only after a click was handled by some branch; every early return above skips
        // it.
        EventBus.Instance().Publish<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
    }

    /// <summary>
    /// Applies a set of picked ids at once; the ids are unordered, so no particular hit order
    /// applies.
    /// </summary>
    public void HandleMultiSelect(HashSet<uint> selectionIds, Ray ray)
    {

        // Like a single click, a multi-select without modifiers disables the edit-mode command.
        if (!AppSettings.IsControlDown() && !AppSettings.IsShiftDown())
        {
            CommandRegistry.EditModeCommand.SetEnabled(false);
        }

        if (AppSettings.IsDesignMode())
        {
            // In design mode the ids and ray go unprocessed to MultiSelectEvent subscribers.
            EventBus.Instance().Publish<MultiSelectEvent>(new MultiSelectEvent(selectionIds, ray));
        }
        else if (AppSettings.IsControlDown())
        {
            // With Ctrl, only marked children of highlighted default objects are selected, and
            // they are collected for one ItemsEvent.
            var components = new List<ChildItem>();
            foreach (var zq in selectionIds)
            {
                // Ids at or above SelectionIdLimit are skipped, the same cap SelectById applies.
                if (zq >= AppSettings.SelectionIdLimit())
                {
                    continue;
                }

                // A copy of the loop id is made so it can be turned from a vertex id into a line
                // id.
                var zr = zq;
                foreach (var comp in AppSettings.Objects.Where(args => args.IsHighlighted).Where(args => args.Kind() == ItemKind3.Default))
                {
                    if (comp.HasVertexId(zr))
                    {
                        zr = comp.GetLineIdFromVertex(zr);
                    }


                    foreach (var c in comp.GetChildren().Where(args => args.IsMarked()))
                    {
                        if (c.MatchesLayerIndex(zr))
                        {
                            c.Select(zr);
                            // AddIfAbsent keeps the list free of duplicates when several ids hit
                            // the same child.
                            GeometryExtensions.AddIfAbsent(components, c);
                        }
                    }
                }
            }

            EventBus.Instance().Publish<ItemsEvent>(new ItemsEvent(components));
        }
        else
        {
            // Without modifiers each id is selected on its own, children excluded.
            foreach (var s in selectionIds)
            {
                if (s < AppSettings.SelectionIdLimit())
                {
                    SelectById(s, false);
                }
            }
        }

        AppSettings.RenderView.Invalidate();
    }

    /// <summary>
    /// Deselects every active object and every active child whose runtime type differs from a;
    /// children are checked even when their parent is inactive.
    /// </summary>
    private void DeselectOtherTypes(Type a)
    {
        foreach (var obj in AppSettings.Objects)
        {

            if (obj.IsActive())
            {
                if (!obj.GetType().IsEquivalentTo(a))
                {
                    obj.Deselect(0u);
                }
            }

            foreach (var t1 in obj.GetChildren())
            {
                if (t1.IsActive() && !t1.GetType().IsEquivalentTo(a))
                {
                    t1.Deselect(0u);
                }
            }
        }
    }

    /// <summary>
    /// Walks linked copies, then objects, then each object's children, selecting every item whose
    /// layer index matches. Later matches overwrite the result, so a child beats an object and an
    /// object beats a linked copy. Returns null when the id is over the limit or nothing was
    /// selected.
    /// </summary>
    private EditableObject SelectById(uint id, bool includeChildren)
    {
        EditableObject linkedCopy = null;
        if (id >= AppSettings.SelectionIdLimit())
        {
            return null;
        }

        foreach (FLinkedCopy a1 in AppSettings.LinkedCopies)
        {
            if (!a1.MatchesLayerIndex(id))
            {
                continue;
            }

            // Shift on an already selected id toggles it off; the item is not returned, so a Shift
            // click that only deselects can give null.
            if (AppSettings.IsShiftDown() && a1.IsSelectedId(id))
            {
                a1.Deselect(0u);
                AppSettings.RenderView.Invalidate();
                continue;
            }


            // Ctrl or Shift first clear selections of other types, so a mixed click keeps one type
            // selected.
            if (AppSettings.IsControlDown() || AppSettings.IsShiftDown())
            {
                DeselectOtherTypes(a1.GetType());
            }

            linkedCopy = a1;
            a1.Select(id);
        }

        foreach (var bot in AppSettings.Objects)
        {
            if (bot.MatchesLayerIndex(id))
            {
                // A ChangedEventArgs is dispatched for each matching object before its toggle or
                // selection.
                EventBus.Instance().Dispatch<ChangedEventArgs>(new ChangedEventArgs());
                if (AppSettings.IsShiftDown() && bot.IsSelectedId(id))
                {
                    bot.Deselect(0u);
                    AppSettings.RenderView.Invalidate();
                }
                else
                {

                    if (AppSettings.IsControlDown() || AppSettings.IsShiftDown())
                    {
                        DeselectOtherTypes(bot.GetType());
                    }


                    linkedCopy = bot;
                    bot.Select(id);
                }

            }

            // Children are examined for every object, whether or not the object itself matched.
            if (includeChildren)
            {
                if (bot.HasVertexId(id))
                {
                    // The vertex-to-line conversion writes back to id, so later objects and
                    // children in this loop see the converted id.
                    id = bot.GetLineIdFromVertex(id);
                }

                foreach (var t1 in bot.GetChildren())
                {
                    if (t1.MatchesLayerIndex(id))
                    {
                        EventBus.Instance().Dispatch<ChangedEventArgs>(new ChangedEventArgs());

                        if (AppSettings.IsShiftDown() && t1.IsSelectedId(id))
                        {
                            // Children are deselected with the clicked id, while objects and
                            // linked copies above are passed 0u.
                            t1.Deselect(id);
                            AppSettings.RenderView.Invalidate();
                        }
                        else
                        {
                            if (AppSettings.IsControlDown() || AppSettings.IsShiftDown())
                            {
                                DeselectOtherTypes(t1.GetType());
                            }


                            linkedCopy = t1;
                            t1.Select(id);
                        }

                    }
                }
            }
        }

        return linkedCopy;
    }

    #endregion
}
