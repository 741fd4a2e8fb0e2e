/*
 * Draws another object group's meshes a second time at a stored position, without copying any
 * geometry. It stores only the source group's Id and finds that group in SceneState.stlObjects on
 * first use, then caches it. Drawing, picking, bounds, description and size queries all return a
 * neutral result (nothing drawn, null, zero or identity) while the source can't be found. The
 * offset is an absolute point: draw and pick translate the source by the offset minus the source's
 * current secondary-bounds center. Moves made during an interactive transform or drag collect in a
 * pending matrix until ConsumeTransform takes them. Other moves shift the offset directly.
 */
using FCore.io;
using FCore.objects;

namespace FCore.fobject;

[FileType(FTypes.FLinkedCopy)]
public sealed class FLinkedCopy : ObjectCopy, ISerializableSettings, IPickable
{
    /// <summary>
    /// Id of the ObjectGroup this copy shows; IsSource compares candidates against it.
    /// </summary>
    private Guid sourceId;
    /// <summary>
    /// Absolute position, not a delta: a source centered at (10,0,0) built with delta (5,0,0)
    /// stores (15,0,0), and GetRelativeOffset gives back (5,0,0).
    /// </summary>
    private Vector33 offset;
    public GumballOptions Gumball;
    private float scale;
    /// <summary>
    /// Result of the lookup by sourceId. Once it is non-null, ResolveSourceModel returns it without
    /// searching again, even after SetSourceId.
    /// </summary>
    protected ObjectGroup sourceModel;
    private uint markerPickId;
    /// <summary>
    /// Start of this copy's pick index range, as checked in HasPick and OwnsIndex.
    /// </summary>
    private uint pickMask;
    /// <summary>
    /// Compared with RenderTarget.generation, so a pick index only counts for the generation it was
    /// stored with.
    /// </summary>
    private uint pickFlags;
    /// <summary>
    /// Translation collected during interactive moves and applied after the offset in Draw. It
    /// stays identity when nothing is pending.
    /// </summary>
    private Matrix42 pendingTransform = Matrix42.Identity;

    public FLinkedCopy() : base()
    {
    }

    public FLinkedCopy(ObjectGroup source, Vector33 delta) : base(source.Name)
    {
        SetSourceId(source.Id);
        // Stores the world position so that the copy sits at delta from the source's center at
        // creation time.
        SetOffset(source.GetSecondaryBounds().GetCenter() + delta);
        Enabled = true;
        SetScale(source.GetAngle());
        Gumball = new GumballOptions();
        ResetGumballOptions();
    }

    public Guid GetSourceId()
    {
        return sourceId;
    }

    public void SetSourceId(Guid value)
    {
        sourceId = value;
    }

    public Vector33 GetOffset()
    {
        return offset;
    }

    public void SetOffset(Vector33 value)
    {
        offset = value;
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    /// <summary>
    /// Count of values written after the base part; it must match the four writes below, and
    /// Deserialize reads them back in the same order.
    /// </summary>
    public short PropertyCount => 4;

    public void Serialize(SettingsWriter writer)
    {
        // When this flag is set, only this class's four values are written, and Deserialize skips
        // the base part the same way.
        if (!SerializationHelper.SkipBaseWrite)
        {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write(GetSourceId());
        writer.Write(GetOffset());
        writer.Write(Gumball);
        writer.Write(GetScale());
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them, base part first.
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseWrite)
        {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);
        SetSourceId(reader.ReadGuid());
        SetOffset(reader.ReadVertex());
        Gumball = reader.ReadComponent<GumballOptions>();
        SetScale(reader.ReadFloat());
    }

    public FLinkedCopy Duplicate()
    {
        return (FLinkedCopy)CloneCore();
    }

    protected object CloneCore()
    {
        // The copy shares the cached source group but gets fresh gumball options and no pending
        // move.
        var copy = (FLinkedCopy)base.CloneCore();
        copy.sourceModel = sourceModel;
        copy.SetSourceId(GetSourceId());
        copy.SetOffset(GetOffset());
        copy.Gumball = new GumballOptions();
        copy.ResetGumballOptions();
        copy.pendingTransform = Matrix42.Identity;
        return copy;
    }

    public void AssignNewId()
    {
        Id = Guid.NewGuid();
    }

    public bool ResolveSourceModel()
    {
        // Uses the cached group if present; otherwise it takes the first group in the scene list
        // whose Id matches.
        if (sourceModel != null)
        {
            return true;
        }

        sourceModel = SceneState.stlObjects.Where(IsSource).FirstOrDefault();
        return sourceModel != null;
    }

    public ObjectGroup GetSourceModel()
    {
        if (!ResolveSourceModel())
        {
            return null;
        }

        return sourceModel;
    }

    public Matrix42 GetTransform()
    {
        if (!ResolveSourceModel())
        {
            return Matrix42.Identity;
        }

        // Only a translation: the copy is never rotated or scaled relative to its source here.
        return Matrix42.CreateTranslation(GetRelativeOffset());
    }

    public Vector33 GetRelativeOffset()
    {
        if (!ResolveSourceModel())
        {
            return Vector33.Zero;
        }

        // Subtracts the source's current center, so the copy follows the source's center while
        // keeping its absolute position.
        return new Vector33((GetOffset() - sourceModel.GetSecondaryBounds().GetCenter()).AsVector());
    }

    public override void Draw()
    {
        // Draws nothing when disabled or when the source group is gone.
        if (!Enabled || !ResolveSourceModel())
        {
            return;
        }

        // The source's first mesh is drawn as the main body, and only that mesh gets the hover
        // highlight through markerPickId. Child meshes follow below.
        var model = sourceModel.GetMeshes().First();
        if (model.HasNoVertexBuffer())
        {
            return;
        }

        var offsetTransform = GetTransform();
        // Order matters: each mesh's own render transform, then the offset, then any pending
        // interactive move.
        var transform = model.GetRenderTransform(false) * offsetTransform * pendingTransform;
        var color = GetSelected() ? SceneState.GetSettings().SelectionColor : SceneState.GetSettings().LinkedCopyColor;
        // In bounding-box mode, a marker is drawn at the absolute offset instead of the meshes,
        // and the method returns early.
        if (SceneState.GetSettings().BoundingBoxLinkedCopies)
        {
            var bounds = CreateLabel(true);
            bounds.SetColor(color);
            // While the selected copy is being transformed, the bounds are moved by the selection
            // transform, recolored black, then moved back.
            if (SceneState.objectSelection.IsTransforming && GetSelected() && SceneState.objectSelection.HasSelectionTransform())
            {
                bounds.Transform(SceneState.objectSelection.SelectionTransform);
                bounds.SetColor(SkiaSharp.SKColors.Black);
                bounds.Transform(SceneState.objectSelection.SelectionTransform.Invert());
            }

            AppStartup.GetMainWindow().Viewport.MarkerRenderer.DrawMarker(Matrix42.CreateTranslation(GetOffset()), DrawingHelpers.ToNormalizedRgba(color), 30f);
            return;
        }

        ServiceRegistry.GetWorkspace().SetModelUniforms(transform, transform.Invert(), DrawingHelpers.ToNormalizedRgba(color), SceneState.cameraMode, 1f, false, AppStartup.GetMainWindow().Viewport.HoveredPickId == markerPickId, null, null);
        model.DrawBuffers();
        foreach (var child in sourceModel.GetChildren())
        {
            foreach (var mesh in child.GetMeshes())
            {
                transform = mesh.GetRenderTransform(false) * offsetTransform * pendingTransform;
                // Instanced meshes draw themselves. The flag and PendingTransform are set only for
                // this call and reset right after, so later draws see their defaults.
                if (mesh is InstancedGeometry)
                {
                    ConfigFlags.DrawingLinkedCopy = true;
                    mesh.PendingTransform = transform;
                    mesh.Draw(default(DrawOptions?), null);
                    mesh.PendingTransform = Matrix42.Identity;
                    ConfigFlags.DrawingLinkedCopy = false;
                    continue;
                }

                ServiceRegistry.GetWorkspace().SetModelUniforms(transform, transform.Invert(), DrawingHelpers.ToNormalizedRgba(color), SceneState.cameraMode, 1f, false, false, null, null);
                mesh.DrawBuffers();
            }
        }

        // Unbinds once after all meshes of the source and its children are drawn.
        ServiceRegistry.GetWorkspace().Unbind();
    }

    public void AppendDescription(List<string> lines)
    {
        // Adds a single line when the source is missing. Otherwise it adds a blank line, the name
        // padded to 60 with '-', and a line ending in the source's name.
        if (!ResolveSourceModel())
        {
            lines.Add(EncodedStringTable.LookupString(-2032455514));
            return;
        }

        lines.Add(string.Empty);
        lines.Add(StringUtil.PadTitle(Name, 60, '-'));
        lines.Add(EncodedStringTable.LookupString(-2032455546) + sourceModel.Name);
    }

    public uint GetPickMask()
    {
        return pickMask;
    }

    public void SetPickMask(uint value)
    {
        pickMask = value;
    }

    public uint GetPickFlags()
    {
        return pickFlags;
    }

    public void SetPickFlags(uint value)
    {
        pickFlags = value;
    }

    /// <summary>
    /// The first source mesh's pick id serves as the length of the pick range. It is 0 when the
    /// copy is disabled or unresolved, which leaves the range empty.
    /// </summary>
    public int GetPickId()
    {
        if (!Enabled)
        {
            return 0;
        }

        if (!ResolveSourceModel())
        {
            return 0;
        }

        return sourceModel.GetMeshes().First().GetPickId();
    }

    public bool HasPick(uint index)
    {
        // Accepts pickMask up to pickMask + GetPickId() - 1. For example, with pickMask 100 and a
        // pick id of 3, indices 100 to 102 match if the generation agrees.
        if (index < pickMask || index >= pickMask + GetPickId())
        {
            return false;
        }

        return RenderTarget.generation == pickFlags;
    }

    /// <summary>
    /// Pick pass mirroring Draw, but only the first mesh is rendered and without pendingTransform.
    /// In bounding-box mode only the marker is pickable.
    /// </summary>
    public override void ClearPick()
    {
        if (!Enabled || !ResolveSourceModel())
        {
            return;
        }

        var model = sourceModel.GetMeshes().First();
        if (model.HasNoVertexBuffer())
        {
            return;
        }

        if (SceneState.GetSettings().BoundingBoxLinkedCopies)
        {
            AppStartup.GetMainWindow().Viewport.MarkerRenderer.DrawMarkerPick(Matrix42.CreateTranslation(GetOffset()), markerPickId);
            return;
        }

        var offsetTransform = GetTransform();
        var transform = model.GetRenderTransform(false) * offsetTransform;
        ServiceRegistry.GetCollision().BeginPick(transform, RenderLayer.LinkedCopy, this);
        model.DrawBuffers();
        ServiceRegistry.GetCollision().Unbind();
    }

    public override void ResetGumballOptions()
    {
        // Clears every option, then turns on just the two primary ones.
        Gumball.SetAll(false);
        Gumball.PrimaryAll = true;
        Gumball.PrimaryFirst = true;
    }

    /// <summary>
    /// Same range and generation check as HasPick.
    /// </summary>
    public override bool OwnsIndex(uint index)
    {
        if (index < pickMask || index >= pickMask + GetPickId())
        {
            return false;
        }

        return RenderTarget.generation == pickFlags;
    }

    public override void OnSelected(uint index)
    {
        SetSelected(true);
    }

    private void OnDeselected(uint index)
    {
        SetSelected(false);
    }

    public bool IsSelected(uint index)
    {
        return GetSelected();
    }

    public Vector33 GetBoundOffset()
    {
        if (!ResolveSourceModel())
        {
            return Vector33.Zero;
        }

        // Center of the source's secondary bounds after being moved by the relative offset.
        return CreateLabel(true).GetCenter();
    }

    public BoundingBox2? CreateLabel(bool secondary)
    {
        if (!ResolveSourceModel())
        {
            return null;
        }

        // Clones before transforming, so the source group's own bounds stay unchanged.
        if (secondary)
        {
            var secondaryBounds = sourceModel.GetSecondaryBounds().Clone();
            secondaryBounds.Transform(GetTransform());
            return secondaryBounds;
        }

        var primaryBounds = sourceModel.GetPrimaryBounds().Clone();
        primaryBounds.Transform(GetTransform());
        return primaryBounds;
    }

    public override void Translate(float x, float y, float z)
    {
        // During an interactive transform or drag, the move is stored in pendingTransform and the
        // offset stays fixed until the move is taken.
        if (SceneState.objectSelection.IsTransforming || SceneState.isDragging)
        {
            pendingTransform *= Matrix42.CreateTranslation(x, y, z);
            return;
        }

        SetOffset(GetOffset() + new Vector33(x, y, z));
    }

    public Matrix42 ConsumeTransform()
    {
        // Returns Matrix42.Empty when nothing is pending, so callers can tell "no move" apart from
        // an identity move. Otherwise it hands back the move and resets it to identity.
        var result = Matrix42.Empty;
        if (pendingTransform != Matrix42.Identity)
        {
            result = pendingTransform;
            pendingTransform = Matrix42.Identity;
        }

        return result;
    }

    public override float GetSourceHeight()
    {
        if (!ResolveSourceModel())
        {
            return 0;
        }

        // Reports the source's height, since the copy has no geometry of its own.
        return sourceModel.GetSourceHeight();
    }

    public float GetSourceDepth()
    {
        if (!ResolveSourceModel())
        {
            return 0;
        }

        return sourceModel.GetSourceDepth();
    }

    private bool IsSource(ObjectGroup candidate)
    {
        return candidate.Id == GetSourceId();
    }
}
