/*
 * Draws a selected set of mesh triangles as one element, with the triangles given as indices into
 * mesh.GetTriangles() and the element carrying start and end values. Each instance owns a block of
 * consecutive ids, one per selected triangle, beginning at its layer index. MatchesLayerIndex
 * tests that block, and the picking pass draws with the layer index. Draw fills the renderer's
 * buffers once from the mesh, then uses either the picking shader or the color shader. LoadModel
 * and ReadModel handle start, end and indices in that order, so the two must change together.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FNonCriticalSurface)]
internal sealed class SelectedMeshElement : DrawableElement, IModelProvider
{
    private float startValue;
    private float endValue;
    private List<int> indices;
    private GizmoRenderer renderer = new GizmoRenderer(0.01f, ResourceStrings.GetString(1582412032));

    public SelectedMeshElement()
    {

    }

    /// <summary>
    /// A null selection throws at selection.Count; the reserved id block holds one id per selected
    /// triangle.
    /// </summary>
    public SelectedMeshElement(string name, float start, List<int> selection, float end, RenderContext context)
        : base(AppSettings.ReserveNextId(selection.Count), name, SKColors.LightGoldenrodYellow, context)
    {
        SetIndices(selection);
        SetStartValue(start);
        SetEndValue(end);
    }

    public float GetStartValue()
    {
        return startValue;
    }

    public void SetStartValue(float a)
    {
        startValue = a;
    }

    public float GetEndValue()
    {
        return endValue;
    }

    public void SetEndValue(float a)
    {
        endValue = a;
    }

    public List<int> GetIndices()
    {
        return indices;
    }

    public void SetIndices(List<int> a)
    {
        indices = a;
    }

    public short PropertyCount
    {
        get
        {
            return 3;
        }
    }

    /// <summary>
    /// Declared with new rather than override, so a call through a DrawableElement reference runs
    /// the base method instead.
    /// </summary>
    public new void LoadModel(IValueSetter writer)
    {
        if (!SerializationHelper.SkipBaseFields)
        {
            base.LoadModel(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);

        writer.Assign(GetStartValue());
        writer.Assign(GetEndValue());
        writer.Assign(GetIndices());
    }

    public new void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseFields)
        {
            base.ReadModel(reader);
        }

        SerializationHelper.CaptureDepth(reader);

        SetStartValue(reader.ReadFloat());
        SetEndValue(reader.ReadFloat());
        SetIndices(reader.ReadIntList());
    }

    public override DrawableElement CloneWithStyle(RenderContext a)
    {
        // MemberwiseClone is shallow, so the clone would share indices and renderer; both are
        // replaced below, while start and end are copied as they are.
        var am = (SelectedMeshElement)this.MemberwiseClone();

        am.SetLayerIndex(AppSettings.ReserveNextId(GetIndices().Count));
        am.Style = a;

        am.SetIndices(GetIndices().ToList());
        am.renderer = new GizmoRenderer(0.01f, ResourceStrings.GetString(1582412059));
        return am;
    }

    public override void DrawOverlay(Mesh mesh, List<IIdentifiedItem> items, bool flag, float first, float second, float[] values = null)
    {
        RemoveMatchingItems(items);
    }

    public override bool MatchesLayerIndex(uint a)
    {
        if (a < GetLayerIndex())
        {
            return false;
        }

        // Accepts the half-open range [layer, layer + count): with layer 100 and 3 indices, ids
        // 100 to 102 match and 103 does not. The sum is taken in long so it cannot wrap past
        // uint.MaxValue.
        if ((long)a >= (long)GetLayerIndex() + GetIndices().Count)
        {
            return false;
        }

        return true;
    }

    public override void Draw(Mesh mesh)
    {
        if (!GetIsActive())
        {
            return;
        }

        // Buffers are filled only while the renderer has no handle, so they reflect the indices
        // and mesh as they were at that first draw.
        if (!renderer.HasHandle())
        {
            // Three corner positions and one normal per selected triangle: 4 indices give 12
            // positions and 4 normals, with corner j of entry i at i * 3 + j.
            var data = new Vector3[GetIndices().Count * 3];
            var nrm = new Vector3[GetIndices().Count];

            for (var i = 0; i < GetIndices().Count; i++)
            {
                var indx = GetIndices()[i];
                nrm[i] = mesh.GetTriangles()[indx].Normal;

                for (var j = 0; j < 3; j++)
                {
                    data[i * 3 + j] = mesh.GetVertices()[mesh.GetTriangles()[indx].Indices[j]];
                }
            }

            renderer.SetBuffers(data, nrm);
        }

        if (AppSettings.IsDrainEnabled)
        {
            Graphics2.GetPickingShader().BeginPick(mesh.GetActiveTransform(false), PrimitiveKind.Triangles, GetLayerIndex(), false);
            renderer.DrawMesh();
            Graphics2.GetPickingShader().End();

        }
        else
        {
            Graphics2.GetColorShader().Begin(mesh.GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(GetDrawColor()), false);
            renderer.DrawMesh();
            Graphics2.GetColorShader().End();
        }
    }

    private SKColor GetDrawColor()
    {
        var ht = new SKColor(53, 228, 82);
        if (GetIsLocked())
        {
            ht = AppSettings.GetSettings().SelectionColor;    
        }

        if (AppHost.GetCurrent().Picker.HoveredId == GetLayerIndex())
        {
            ht = BitmapHelpers.OffsetColor(ht, 30);
        }

        return ht;
    }

    public override void Dispose()
    {
        if (renderer != null)
        {
            ScaleCache.AddEntryLocked(renderer);
        }
    }
}
