/*
 * Arranges enabled models and linked copies across the configured build area, one pass per
 * distinct layer height. In each pass every object becomes its XY bounding box, the boxes are
 * sorted largest first, and each goes to NestPlacer with the boxes already handled in that pass.
 * The matching object is then moved so its centre lands on the returned position and its bounds
 * minimum Height goes to zero. AppSettings.IsBusy stays set for the run, and at the end the
 * ground-produced flag is reset and the callback invoked.
 */
using FCore.abstracts;
using FCore.objects;
using FCore.sdk;
using FCore.pelleria;
using FEngineCore;
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;

internal sealed class SupportPlacer : BackgroundTask
{
    private List<RenderContext> _stls;
    private List<FLinkedCopy> _linkedCopies;
    private NestOrigin _origin;
    private float _areaMinX;
    private float _areaMaxX;
    private float _areaMinY;
    private float _areaMaxY;
    private float _scale = 1f;

    /// <summary>
    /// Linked copies may arrive as null; Execute then collects them from the app settings.
    /// </summary>
    public SupportPlacer(LogCallback log, NotifyHandler notify, ExportOptions options) : base(notify, log)
    {
        _linkedCopies = options.LinkedCopies;
        _stls = options.Stls;
        _scale = options.Scale;
        _areaMinX = options.AreaMinX;
        _areaMaxX = options.AreaMaxX;
        _areaMinY = options.AreaMinY;
        _areaMaxY = options.AreaMaxY;
        _origin = options.Origin;
    }
    /// <summary>
    /// Layer height of the print profile the object is set to print with; objects without their
    /// own profile (or with one the machine does not have) use the selected print profile.
    /// </summary>
    private static float GetLayerHeight(EditableObject item)
    {
        PrintProfile profile = null;
        if (item.PrintProfileId != Guid.Empty)
        {
            profile = AppSettings.GetSelectedMachine().printprofiles.FirstOrDefault(p => p.PId.Equals(item.PrintProfileId));
        }
        return (profile ?? AppSettings.GetPrintProfile()).GetLayerHeight();
    }

    protected override void Execute()
    {
        // Heights are rounded to three decimals before Distinct, so 0.05 and 0.0500004 share one
        // pass; the per-pass filter rounds the same way, so its exact float comparison matches.
        var heights = _stls.Where(a => a.GetKind() == (ItemKind3)StlKind.Model && a.IsEnable)
            .Select(a => (float)Math.Round(GetLayerHeight(a), 3))
            .Distinct()
            .ToList();

        AppSettings.IsBusy = true;

        foreach (var height in heights)
        {
            // Each pass starts with a fresh area and an empty placed list.
            var area = new Placement(new Vector2(_areaMinX, _areaMinY), new Vector2(_areaMaxX, _areaMaxY));
            List<Placement> nodes = [];

            var stls = _stls.Where(a => a.GetKind() == (ItemKind3)StlKind.Model && a.IsEnable && (float)Math.Round(GetLayerHeight(a), 3) == height).ToList();
            foreach (var o in stls)
            {
                nodes.Add(new Placement(o.GetBounds().GetMin().Xy(), o.GetBounds().GetMax().Xy(), o.Id));
            }

            if (_linkedCopies == null)
            {
                _linkedCopies = AppSettings.LinkedCopies.Where(a => a.IsEnable && (float)Math.Round(GetLayerHeight(a), 3) == height).ToList();
            }

            foreach (var o in _linkedCopies)
            {
                nodes.Add(new Placement(o.GetBounds(true).GetMin().Xy(), o.GetBounds(true).GetMax().Xy(), o.Id));
            }

            // Largest footprint first: a 30×30 box (area 900) is placed before a 40×20 box (800).
            nodes = nodes.OrderByDescending(n => n.Size.Area()).ToList();

            List<Placement> _connectedNodes = [];

            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                // Shifts the node's centre to zero before adding the placed position (the placer
                // gives the centre), so the final position equals the placer's result.
                var toOrigin = new Vector3(-node.Center.X, -node.Center.Y, 0f);
                var cap = new NestPlacer(node, _connectedNodes, area, _origin, _scale).Place();
                // Objects are looked up by Id in AppSettings.Stls, then AppSettings.LinkedCopies;
                // a node found in neither is not moved but still joins the placed list.
                if (AppSettings.Stls.Any(a => a.Id.Equals(node.Id)))
                {
                    var st = AppSettings.Stls.FirstOrDefault(a => a.Id.Equals(node.Id));
                    // A bounds minimum Height of 2.5 gives a Z shift of -2.5.
                    var topOffset = new Vector3(0f, 0f, -st.GetBounds().GetMin().Height);
                    var dt = toOrigin + topOffset + new Vector3(cap.X, cap.Y, 0f);
                    st.Move(dt.X, dt.Y, dt.Z);
                }
                else if (AppSettings.LinkedCopies.Any(a => a.Id.Equals(node.Id)))
                {
                    var st = AppSettings.LinkedCopies.FirstOrDefault(a => a.Id.Equals(node.Id));
                    var topOffset = new Vector3(0f, 0f, -st.GetBounds(true).GetMin().Height);
                    var dt = toOrigin + topOffset + new Vector3(cap.X, cap.Y, 0f);
                    st.Move(dt.X, dt.Y, dt.Z);
                }

                _connectedNodes.Add(node);
                // Progress reports the zero-based index of the node just placed out of the node
                // count.
                GetContext()?.Invoke(ResourceStrings2.PlacingProgress(), i, nodes.Count, string.Empty);
            }
        }

        AppSettings.IsBusy = false;
        AppSettings.SetGroundProduced(false);
        runningFlag = false;
        callback?.Invoke(false, null);
    }
}
