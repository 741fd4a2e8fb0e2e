/*
 * Draws a surface made of a list of triangle indices from a parent mesh, marked either as a
 * support surface or a no-support surface. The face list drives a lazily built hash set for
 * membership checks, a layer-id range with one id per face, and a render buffer filled from the
 * parent mesh on first render. Replacing the faces clears the hash set so the next lookup rebuilds
 * it. Serialization writes the faces and then the flag, and reading stops after the faces when the
 * captured depth is zero.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using System;


[CriticalFeature(FCore.io.FTypes.FNoSupportSurface)]
public sealed class SupportPlan : DrawableElement, IModelProvider
{
    #region Properties

    private List<int> facets;
    /// <summary>
    /// Valid Polytri Ids
    /// </summary>
    public List<int> GetFaceIndices()
    {
        return facets;
    }
    public void SetFaceIndices(List<int> _f)
    {
        facets = _f;
        // Without this reset, ContainsFace would keep answering from the previous face list.
        selectedSet = null;
    }

    private bool supportSurface;
    public bool IsSupport()
    {
        return supportSurface;
    }
    public void SetSupport(bool _s)
    {
        supportSurface = _s;
    }

    private HashSet<int> selectedSet;
    public HashSet<int> SelectedSet
    {
        get { return selectedSet; }
        set { selectedSet = value; }
    }

    #endregion

    #region DrawableElement Implementations

    public SupportPlan() : base(0u, string.Empty, SKColors.LightGoldenrodYellow, null) { }

    /// <summary>
    /// Creates a new Surface of no support
    /// </summary>
    public SupportPlan(bool is_support_surface, String name, List<int> _facets, RenderContext _parentStl)
        : base(AppSettings.ReserveNextId(_facets.Count), name, SKColors.LightGoldenrodYellow, _parentStl)
    {
        SetFaceIndices(_facets);

        SetSupport(is_support_surface);
    }

    /// <summary>
    /// Counts the two values LoadModel writes after the depth marker: the face list and the support
    /// flag.
    /// </summary>
    public short PropertyCount { get { return 2; } }

    public void LoadModel(IValueSetter nBinWriter)
    {
        if (!SerializationHelper.NewSerializingEnabled)
            base.LoadModel(nBinWriter);
        SerializationHelper.ApplyDepth(nBinWriter, PropertyCount);
        // The faces come before the flag here, and ReadModel reads them in the same order.
        nBinWriter.Assign(GetFaceIndices());
        nBinWriter.Assign(IsSupport());
    }

    public void ReadModel(IValueReader nBinReader)
    {
        if (!SerializationHelper.NewSerializingEnabled)
            base.ReadModel(nBinReader);
        SerializationHelper.CaptureDepth(nBinReader);
        SetFaceIndices(nBinReader.ReadIntList());
        // A depth of zero means no flag follows, so the flag keeps its current value, which is
        // false on a new instance.
        if (SerializationHelper.depth == 0)
            return;
        SetSupport(nBinReader.ReadFlag());
    }

    public override DrawableElement CloneWithStyle(RenderContext _parentStl)
    {
        // MemberwiseClone is shallow, so the clone shares the list, hash set and buffer until the
        // next lines give it its own id range, a copied list, a cleared set and a new buffer.
        SupportPlan fpmca = (SupportPlan)MemberwiseClone();
        fpmca.SetLayerIndex(AppSettings.ReserveNextId(GetFaceIndices().Count));
        fpmca.Style = _parentStl;
        fpmca.SetFaceIndices(GetFaceIndices().ToList());
        fpmca.m_RenderBuffer = new GizmoRenderer(0.01f, ResourceStrings.GetString(1582412242));
        return fpmca;
    }

    public bool ContainsFace(int v_id)
    {
        if (GetFaceIndices() == null || GetFaceIndices().Count == 0)
            return false;
        
        // The set is built on the first lookup and reused until SetFaceIndices clears it.
        if(SelectedSet == null)
            SelectedSet = new HashSet<int>(GetFaceIndices());

        return SelectedSet.Contains(v_id);
    }

    // True if facets are set
    public bool HasFaces() { return GetFaceIndices() != null && GetFaceIndices().Count > 0; }

    public bool IsFaceSelectable(int v_id)
    {
        // A support plan with faces lets only its own faces be selected; otherwise only faces
        // outside the plan can be. With an empty list ContainsFace is false, so every face is
        // selectable.
        if (IsSupport() && GetFaceIndices().Count > 0)
        {
            return ContainsFace(v_id);
        }

        return ContainsFace(v_id) == false;
    }

    public override void DrawOverlay(Mesh _vertexAttribute, List<IIdentifiedItem> _renderMats, bool _lineSelected, float _lineWidth, float _pointWidth, float[] _transformMatrix = null)
    {

    }

    GizmoRenderer m_RenderBuffer = new GizmoRenderer(0.01f, ResourceStrings.GetString(1582412032));
    public override bool MatchesLayerIndex(uint id)
    {
        uint arrayIndex = id;
        // The plan owns ids from its layer index to index plus face count minus one, so index 100
        // with 3 faces matches 100, 101 and 102. The long cast stops the sum from wrapping as a
        // uint.
        if (arrayIndex >= GetLayerIndex() && arrayIndex < (long)GetLayerIndex() + GetFaceIndices().Count)
        {
            // Yes! we contains this id
            return true;
        }

        return false;
    }

    public override void Render(Mesh _parentStl)
    {
        if (!GetIsActive())
            return;

        // The buffer is only filled while it has no handle, so it keeps the faces present at the
        // first render.
        if (!m_RenderBuffer.HasHandle())
        {
            uint i;
            uint j;
            Vector3[] verts = new Vector3[GetFaceIndices().Count * 3];
            Vector3[] uniforms = new Vector3[GetFaceIndices().Count];
            for (i = 0; i < GetFaceIndices().Count; i++)
            {
                int f_id = GetFaceIndices()[(int)i];

                uniforms[i] = _parentStl.GetTriangles()[f_id].uniforms;
                for (j = 0; j < 3; j++)
                {
                    // Face i fills slots 3i to 3i+2 with its three corner vertices, so face 2
                    // fills slots 6, 7 and 8.
                    verts[i * 3 + j] = _parentStl.GetVertices()[_parentStl.GetTriangles()[f_id].points[(int)j]];
                }
            }

            m_RenderBuffer.SetBuffers(verts, uniforms);
        }
    
        if (!AppSettings.IsDrainEnabled)
        {
            AppHost.GetGraphicsState().Enable(BufferBinding.Blend);
            // The colour is given a 0.5 alpha, and blending is on only for this draw.
            Graphics2.GetInstance().UseModelShader(_parentStl.GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(GetVisualColor(), 0.5f), true);
            m_RenderBuffer.DrawMesh();
            Graphics2.GetInstance().EndShader();
            AppHost.GetGraphicsState().Disable(BufferBinding.Blend);
        }
    }

    SKColor GetVisualColor()
    {
        // The support colour replaces the no-support colour, and the selection colour replaces
        // either when locked.
        var col = AppSettings.GetSettings().NoSupportSurfaceColor;

        if (IsSupport())
            col = AppSettings.GetSettings().SupportSurfaceColor;

        // Locked overrides the kind colour, and highlight then brightens whichever colour OnBasePlateClicked by
        // 30.
        if (GetIsLocked())
            col = AppSettings.GetSettings().SelectionColor;

        if (AppHost.GetCurrent().Parameters.HighlightedSurfaceId == GetLayerIndex())
            col = BitmapHelpers.OffsetColor(col, 30);

        return col;
    }

    public override void Dispose()
    {
        // The buffer goes to ScaleCache instead of being released here.
        ScaleCache.AddEntryLocked(m_RenderBuffer);
    }

    #endregion
}
