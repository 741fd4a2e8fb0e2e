/*
 * Keeps a list of model ids and turns it into connector bars on its model's base. LoadModel and
 * ReadModel write and read the ids in one order. BuildSupportGeometry joins the loaded models' X
 * and Y centers with chamfered bars, one FaceMesh child per bar, and OnSettingsChanged rebuilds
 * them. Rendering depends on DragOffset.Z, and transforms reach the children only as pure Z calls
 * or XY moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[CriticalFeature(FCore.io.FTypes.FSupportBaseConnector)]
internal sealed class SupportConnector : ChildItem, IModelProvider
{
    /// <summary>
    /// This stays null until it is set, and while it is null BuildSupportGeometry leaves the
    /// connector without children.
    /// </summary>
    private List<Guid> connectedIds = null!;
    public short PropertyCount => 1;

    /// <summary>
    /// The base fields are written only when SerializationHelper.IsSymmetryCheck is false. The depth header
    /// comes next, then the id list. The reader below must consume them in this same order.
    /// </summary>
    public void LoadModel(IValueSetter writer)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.LoadModel(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Assign(GetConnectedIds());
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.ReadModel(reader);
        }
        SerializationHelper.CaptureDepth(reader);
        SetConnectedIds(reader.ReadGuidValues());
    }

    public List<Guid> GetConnectedIds() => connectedIds;

    public void SetConnectedIds(List<Guid> ids)
    {
        connectedIds = ids;
    }

    /// <summary>
    /// Clears every style flag of each child, then sets only Visible and Active back on.
    /// </summary>
    public override void ResetStyles()
    {
        foreach (Mesh mesh in GetChildren())
        {
            mesh.Style.SetAll(false);
            mesh.Style.Visible = true;
            mesh.Style.Active = true;
        }
    }

    public SupportConnector CloneConnector() => (SupportConnector)CloneCore();

    protected override EditableObject CloneCore()
    {
        SupportConnector clone = (SupportConnector)base.CloneCore();
        clone.SetSettings(GetSettings().Clone());
        return clone;
    }

    public void BuildSupportGeometry()
    {
        // Children are cleared first, so a null id list, or fewer than two found models, leaves no
        // geometry.
        ClearChildren();
        FSupportBaseConnectorSettings settings = (FSupportBaseConnectorSettings)GetSettings();
        List<Vector2> points = new List<Vector2>();
        if (GetConnectedIds() == null)
        {
            return;
        }
        foreach (Guid id in GetConnectedIds())
        {
            RenderContext model = AppSettings.LoadedModels.Where(candidate => candidate.Id == id).FirstOrDefault();
            if (model == null)
            {
                continue;
            }
            Vector3 center = model.GetAverageSize();
            points.Add(new Vector2(center.X, center.Y));
        }

        // Each pass removes the first point and bars it to its nearest remaining point, which
        // stays in the list, so n points give n-1 bars. Example: A(0,0), B(10,0), C(1,0) give A-C
        // (distance 1), then B-C (distance 9).
        while (points.Count > 1)
        {
            Vector2 start = points[0];
            points.RemoveAt(0);
            Vector2 end = Vector2.Zero2;
            float closestDistance = float.MaxValue;
            foreach (Vector2 candidate in points)
            {
                float distance = (candidate - start).Length();
                if (distance < closestDistance)
                {
                    end = candidate;
                    closestDistance = distance;
                }
            }

            List<Triangle> triangles = new List<Triangle>();
            float bottom = GetModel().GetBaseHeight();
            float middle = GetModel().GetBaseHeight() + settings.Height / 2f;
            float top = GetModel().GetBaseHeight() + settings.Height;
            Vector2 direction = (end - start).Normalized();
            Vector2 left = new Vector2(-direction.Y, direction.X) * 0.5f * settings.Width;
            Vector2 right = new Vector2(direction.Y, -direction.X) * 0.5f * settings.Width;
            Vector2 forward = direction * 0.5f * settings.Width;
            // Example: start (0,0), end (10,0) and Width 2 give the rectangle y -1..1 over x
            // 0..10, with chamfered points reaching x -1 and 11.
            List<Vector2> outline = new List<Vector2>(){start + right, end + right, end + 0.7f * forward + 0.7f * right, end + forward, end + 0.7f * forward + 0.7f * left, end + left, start + left, start - 0.7f * forward + 0.7f * left, start - forward, start - 0.7f * forward + 0.7f * right};
            // Three copies of the outline, offset by 2*Offset, by Offset and by 0.01, form the
            // outer, inner and core rings.
            List<Vector2> outer = GeometryUtil.OffsetPolygon(outline, 2f * settings.Offset);
            List<Vector2> inner = GeometryUtil.OffsetPolygon(outline, settings.Offset);
            List<Vector2> core = GeometryUtil.OffsetPolygon(outline, 0.01f);
            List<Triangle> bottomCap = HatchBuilder.BuildSegmentsFromGroups(new List<List<Vector2>>(){inner}, bottom, true);
            List<Triangle> topCap = HatchBuilder.BuildSegmentsFromGroups(new List<List<Vector2>>(){outer}, top, false);
            // Solid bar: an inner cap at the base height, an outer cap at Height above it, and
            // walls from outer at the top to inner at the bottom.
            List<Triangle> walls = HatchBuilder.BuildJoinedSegments(outer, inner, top, bottom, true);
            // Hollow swaps the top cap for a core cap at half height, adds a top ring between
            // outer and inner, and adds walls from inner down to core, leaving a recess.
            if (settings.Hollow)
            {
                topCap = HatchBuilder.BuildSegmentsFromGroups(new List<List<Vector2>>(){core}, middle, false);
                List<Triangle> topRing = HatchBuilder.BuildJoinedSegments(outer, inner, top, top, false);
                triangles.AddRange(topRing);
                List<Triangle> innerWalls = HatchBuilder.BuildJoinedSegments(inner, core, top, middle, false);
                triangles.AddRange(innerWalls);
            }
            triangles.AddRange(walls);
            triangles.AddRange(bottomCap);
            triangles.AddRange(topCap);
            FaceMesh mesh = new FaceMesh(AppSettings.GetSettings().NodeColor, triangles);
            GetChildren().Add(mesh);
        }
    }

    public override void OnSettingsChanged(FAttachedObjectSettings newSettings)
    {
        // Settings are stored before the rebuild because the rebuild reads them, and styles are
        // reset after it so the new children get them.
        SetSettings((FSupportBaseConnectorSettings)newSettings);
        BuildSupportGeometry();
        ResetStyles();
        Select(0);
    }

    public override void RenderItem()
    {
        // With the overlay shown nothing is drawn. While DragOffset.Z is negative the first child
        // is scaled to 0.3, and drawing is skipped if IsDrainEnabled. Otherwise the scale is set
        // back to 1.
        if (AppSettings.IsOverlayShown)
        {
            return;
        }
        if (AppSettings.DragOffset.Z < 0)
        {
            if (GetChildren().Count > 0)
            {
                GetChildren().First().SetScale(0.3f);
            }
            if (AppSettings.IsDrainEnabled)
            {
                return;
            }
        }
        else
        {
            if (GetChildren().Count > 0)
            {
                GetChildren().First().SetScale(1);
            }
        }
        base.RenderItem();
    }

    public override void ReleaseResources()
    {
        if (AppSettings.IsOverlayShown)
        {
            return;
        }
        if (AppSettings.DragOffset.Z < 0)
        {
            return;
        }
        base.ReleaseResources();
    }

    public override void ApplyTransform(float x, float y, float z, Vector3 pivot)
    {
        // Only calls with z alone non-zero are passed to the children; others are ignored.
        if (z != 0 && x == 0 && y == 0)
        {
            foreach (Mesh mesh in GetChildren())
            {
                mesh.ApplyTransform(x, y, z, pivot, false);
            }
        }
    }

    public override void Translate(float x, float y, float z)
    {
        // Only the XY part is applied to the children and Z is dropped, so a move with x and y
        // both zero does nothing.
        if (x != 0 || y != 0)
        {
            foreach (Mesh mesh in GetChildren())
            {
                mesh.Translate(x, y, 0);
            }
        }
    }
}
