/*
 * Runs a modal support-placing mode driven by event bus messages. Subscribe registers handlers
 * under the mode's id: a BrushLayer message snapshots pending supports and empties the support
 * list, and a SliceContext message or a model pick runs the hit search. A RenderItem message
 * clears the pending list, and an ItemIndex message resizes the brush. SetSupportDiameter rebuilds
 * the cursor bitmap from the diameter and posts a ChangedMessage, while Deactivate clears that
 * bitmap and runs the stop action. Hits under the cursor that pass the facing test are posted as a
 * CrpListWrapper message.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

class SupportTool : ModeBase
{
    public List<Triangle> GetSupports()
    {
        return _supports;
    }

    public void SetSupports(List<Triangle> value)
    {
        _supports = value;
    }

    public List<Triangle> GetPendingSupports()
    {
        return _pendingSupports;
    }

    public void SetPendingSupports(List<Triangle> value)
    {
        _pendingSupports = value;
    }

    List<Triangle> _supports = new List<Triangle>();
    List<Triangle> _pendingSupports = new List<Triangle>();
    /// <summary>
    /// Brush diameter. UpdateHits searches with half of it as the radius, and wheel resizing keeps
    /// it between 10 and 300.
    /// </summary>
    public int supportDiameter = 30;
    /// <summary>
    /// Passed to each hit search, and reset whenever a snapshot is taken or the pending list is
    /// cleared.
    /// </summary>
    public HighlightCollection supportSpacing = new HighlightCollection();

    /// <summary>
    /// a becomes the stop action that Deactivate runs, and b becomes the start action; either may
    /// be null.
    /// </summary>
    public SupportTool(Action a = null, Action b = null)
        : base(ResourceStrings2.lzx(), true, true, true)
    {
        SetStartAction(b);
        SetStopAction(a);
        SetModal(true);
    }

    /// <summary>
    /// Sets the name on every call before asking the base for the display name.
    /// </summary>
    public override string GetDisplayName()
    {
        SetName(ResourceStrings2.mre());
        return base.GetDisplayName();
    }

    /// <summary>
    /// Rebuilds the cursor bitmap at the new size, restores the crosshair, and posts a
    /// ChangedMessage.
    /// </summary>
    public void SetSupportDiameter(int x)
    {
        supportDiameter = x;

        ToggledMarkerDrawing jt = (new ToggledMarkerDrawing(supportDiameter));
        AppHost.ajpy().pex(jt.Bitmap);
        AppHost.ajpy().pdd.aadn(CursorKind.Crosshair);
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void OnModelPicked(DocumentLoadedArgs e)
    {
        // Clicks are ignored when Vector3.Dot of these two vectors is positive. UpdateHits
        // applies the same test to each hit.
        if (Vector3.Dot(e.SecondarySettings, e.Template.abbi) > 0f) { return; }

        // The pick passes zip, Count and Total as x, y and depth, with the click flag set.
        UpdateHits(true, e.zip, e.Count, e.Total);
    }

    // Update the snapshot
    void UpdateSnapshot(BrushLayer s)
    {
        // ToList takes a separate copy of the current list, so later changes to the source don't
        // alter the pending supports.
        SetPendingSupports(AppHost.ajpy().pdd.aabv.amqw().ToList());
        SetSupports(new List<Triangle>());
        supportSpacing.Reset();
    }
    void UpdateFromSlice(SliceContext slice)
    {
        UpdateHits(false, slice.GetDepth(), slice.GetHeight(), slice.GetOffset());
    }

    void ClearPending(RenderItem item)
    {
        supportSpacing.Reset();
        SetPendingSupports(null);
    }

    // Live update based on mouse move or mouse click
    void UpdateHits(bool mouseclick, int mouseX, int mouseY, int depth)
    {
        if (GetSupports() == null) { return; }

        // The search receives x, depth, the radius and the spacing; y is used only to build the
        // camera ray below.
        List<uint> parts = AppHost.ajpy().pdd.aadu().abfl(
            mouseX,
            depth,
            supportDiameter / 2,
            supportSpacing,
            true);
        if (parts.Count > 0)
        {
            var newHit = new List<Triangle>();
            FCore.objects.RenderContext part = null;
            Ray cameraRay = AppHost.ajpy().pdd.aagj(new SKPointI(mouseX, mouseY), null, null);
            foreach (var ri in parts)
            {
                // Find the model the hit belongs to
                part = AppSettings.LoadedModels.FirstOrDefault(x => x.HasLayer(ri));

                if (part != null)
                {
                    var point = part.FindHandleById(ri, true);
                    // A hit is dropped when it has no handle or when its center has a positive dot
                    // product with the ray's abbi vector.
                    if (point != null && !(Vector3.Dot(point.GetCenter(), cameraRay.abbi) > 0f))
                    {
                        newHit.Add(point);
                    }
                }
            }
            if (newHit.Count > 0)
            {
                // Nothing is posted when every hit is filtered out.
                EventBus.Instance().Register<CrpListWrapper>(new CrpListWrapper(newHit));
            }
        }
    }

    void ResizeOnWheel(ItemIndex value)
    {
        // A positive index grows the brush by 3, up to 300; anything else shrinks it by 3, down to
        // 10. For example, 299 becomes 300 and 12 becomes 10.
        if (value.GetIndex() > 0)
        {
            SetSupportDiameter(Math.Min(300, supportDiameter + 3));
        }
        else
            SetSupportDiameter(Math.Max(10, supportDiameter - 3));
    }

    public override void Subscribe()
    {
        base.Subscribe();
        EventBus.Instance().Subscribe<BrushLayer>(UpdateSnapshot, GetId());
        EventBus.Instance().Subscribe<SliceContext>(UpdateFromSlice, GetId());
        EventBus.Instance().Subscribe<RenderItem>(ClearPending, GetId());

        EventBus.Instance().Subscribe<ItemIndex>(ResizeOnWheel, GetId());
        // Reapplying the current diameter builds the first cursor bitmap when the mode starts.
        SetSupportDiameter(supportDiameter);
        AppHost.ajpy().pdd.aadn(CursorKind.Crosshair);
    }

    public override void Deactivate(bool fromCloseButtonClick)
    {
        base.Deactivate(fromCloseButtonClick);
        // Clears the cursor bitmap that SetSupportDiameter installed, before the stop action runs.
        AppHost.ajpy().pex(null);
        AppHost.ajpy().pdd.aadn(CursorKind.Crosshair);
        GetStopAction()?.Invoke();
    }
}
