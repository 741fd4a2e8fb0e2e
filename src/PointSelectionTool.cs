/*
 * Implements a viewport tool that picks triangles under a circular brush and publishes them as an
 * ItemListHolder message. Enter subscribes to MessageBus messages under this tool's id and sets
 * the cursor to a StatusIcon built from Radius. Wheel messages resize the brush, update and click
 * messages run SelectAt, and render-setting or probe messages reset the triangle lists and the
 * Tracker. Exit restores the default cursor and runs the exit action.
 */
using FCore;
using FCore.code;
using FCore.objects;
using FCore.winforms;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal sealed class PointSelectionTool : ScreenBase
{
    private List<Triangle6> _primaryItems = new List<Triangle6>();

    private List<Triangle6> _secondaryItems = new List<Triangle6>();

    /// <summary>
    /// Brush size. OnWheel keeps it between 10 and 300, but ApplyRadius itself does not clamp.
    /// </summary>
    public int Radius = 30;

    public SelectionTracker Tracker = new SelectionTracker();

    public PointSelectionTool(Action exitAction = default(Action), Action enterAction = default(Action))
        : base(LocalizedStrings.LocalizedText154(), true, true, true)
    {
        SetEnterAction(enterAction);
        SetExitAction(exitAction);
        SetIsPending(true);
    }

    public List<Triangle6> GetPrimaryItems()
    {
        return _primaryItems;
    }

    public void SetPrimaryItems(List<Triangle6> items)
    {
        _primaryItems = items;
    }

    public List<Triangle6> GetSecondaryItems()
    {
        return _secondaryItems;
    }

    public void SetSecondaryItems(List<Triangle6> items)
    {
        _secondaryItems = items;
    }

    public override string BuildTitle()
    {
        SetName(LocalizedStrings.LocalizedText3022());
        return base.BuildTitle();
    }

    /// <summary>
    /// Rebuilds the cursor bitmap from the new radius on every call, then publishes an OptionFlags
    /// message with fixed flag values.
    /// </summary>
    public void ApplyRadius(int radius)
    {
        Radius = radius;
        StatusIcon statusIcon = new StatusIcon(Radius);
        AppStartup.GetMainWindow().SetCursorBitmap(statusIcon.Bitmap);
        AppStartup.GetMainWindow().Viewport.UpdateCursor(CursorShape.Default);
        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, false, false, true));
    }

    /// <summary>
    /// Clicks are ignored when the dot product of info.End and the source ray's direction is
    /// positive; zero or negative goes on to SelectAt.
    /// </summary>
    public override void OnViewportClick(SliceInfo info)
    {
        if (Vector33.Dot(info.End, info.Source.Direction) > 0f)
        {
            return;
        }
        SelectAt(focused: true, info.RowIndex, info.ColumnIndex, info.Level);
    }

    /// <summary>
    /// Secondary becomes a ToList copy of the scale layer's triangles. Primary is reset to an empty
    /// list rather than null, so SelectAt keeps running.
    /// </summary>
    private void OnRenderSettingsChanged(RenderSettings settings)
    {
        SetSecondaryItems(AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().ToList());
        SetPrimaryItems(new List<Triangle6>());
        Tracker.RefreshAll();
    }

    private void OnUpdate(UpdateArgs args)
    {
        SelectAt(false, args.GetRowIndex(), args.GetColumnIndex(), args.GetLevel());
    }

    /// <summary>
    /// Returns early only when primary is null. PickIds gets half the radius by integer division
    /// (30 gives 15, 31 also 15). Each picked id is resolved to the first object group containing
    /// it, a linear search per id.
    /// </summary>
    private void SelectAt(bool focused, int rowIndex, int columnIndex, int level)
    {
        if (GetPrimaryItems() == null)
        {
            return;
        }
        List<uint> list = AppStartup.GetMainWindow().Viewport.GetPicker().PickIds(rowIndex, level, Radius / 2, Tracker, true);
        if (list.Count > 0)
        {
            List<Triangle6> list2 = new List<Triangle6>();
            List<int> list3 = new List<int>();
            ObjectGroup objectGroup = null;
            InverseRay ray = AppStartup.GetMainWindow().Viewport.GetRay(new SKPointI(rowIndex, columnIndex));
            foreach (uint item in list)
            {
                objectGroup = SceneState.stlObjects.FirstOrDefault((ObjectGroup group) => group.ContainsId(item));
                if (objectGroup == null)
                {
                    continue;
                }
                Triangle6 triangle = objectGroup.FindPointById(item, true);
                // Triangles whose normal has a positive dot product with the pick ray's direction
                // are dropped; a dot of exactly 0 is kept.
                if (triangle != null && !(Vector33.Dot(triangle.GetNormal(), ray.Direction) > 0f))
                {
                    list2.Add(triangle);
                    list3.Add(triangle.GetLayer());
                }
            }
            // Nothing is published when no triangle survives, so subscribers never receive an
            // empty list.
            if (list2.Count > 0)
            {
                MessageBus.GetInstance().Publish(new ItemListHolder(list2));
            }
        }
    }

    /// <summary>
    /// A positive index grows the brush by 3; zero or negative shrinks it by 3. Both are clamped:
    /// 299 becomes 300, 12 becomes 10.
    /// </summary>
    private void OnWheel(IndexedItem item)
    {
        if (item.GetIndex() > 0)
        {
            ApplyRadius(Math.Min(300, Radius + 3));
        }
        else
        {
            ApplyRadius(Math.Max(10, Radius - 3));
        }
    }

    public override void Enter()
    {
        base.Enter();
        MessageBus.GetInstance().Subscribe<RenderSettings>(OnRenderSettingsChanged, GetId());
        MessageBus.GetInstance().Subscribe<UpdateArgs>(OnUpdate, GetId());
        // A ProbeResult refreshes the tracker and sets secondary to null, so GetSecondaryItems can
        // return null afterwards.
        MessageBus.GetInstance().Subscribe<ProbeResult>((ProbeResult result) =>
        {
            Tracker.RefreshAll();
            SetSecondaryItems(null);
        }, GetId());
        MessageBus.GetInstance().Subscribe<IndexedItem>(OnWheel, GetId());
        // Installs the brush cursor at the current radius as soon as the tool is entered.
        ApplyRadius(Radius);
        AppStartup.GetMainWindow().Viewport.UpdateCursor(CursorShape.Default);
    }

    public override void Exit(bool a)
    {
        base.Exit(a);

        // Clearing the cursor bitmap before UpdateCursor restores the normal cursor. The exit
        // action runs last, and only when one was set.
        AppStartup.GetMainWindow().SetCursorBitmap(null);
        AppStartup.GetMainWindow().Viewport.UpdateCursor(CursorShape.Default);
        GetExitAction()?.Invoke();
    }
}
