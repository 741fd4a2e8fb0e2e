using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// A named scene object holding meshes (MeshModel); base of ObjectGroup and AttachedObjectGroup.
/// It keeps identity, visibility, selection and the cached volume, surface and original size, and
/// applies moves, rotations and scales to its meshes. The mesh list has several names at its
/// callers (GetMeshes, xgx, GetMeshModels, GetModels ...); they all return the same list.
/// </summary>
public class Bag : ObjectCopy
{
    private List<MeshModel> meshes = new List<MeshModel>();
    private string objectName = string.Empty;
    private string fileName;
    private bool visible = true;
    private bool selected;
    private bool partlySelected;
    private bool transforming;
    private bool needsUpdate;
    private float volume;
    private float surfaceArea;
    private Vector33 originalSize;

    public Bag()
    {
    }

    public Bag(string name)
    {
        objectName = name ?? string.Empty;
    }

    // ----- identity -----

    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid PrintProfileId { get; set; }

    public string Name { get => objectName; set => objectName = value; }

    public override string Label { get => objectName; set => objectName = value; }

    public string name { get => objectName; set => objectName = value; }

    public string DisplayName => objectName;

    public string ModelName => objectName;

    public string ObjectName => objectName;

    public string TheObjectName => objectName;

    public string AGetName => objectName;

    /// <summary>
    /// The file the object was loaded from; the object name when none was set.
    /// </summary>
    public string FileName { get => fileName ?? objectName; set => fileName = value; }

    /// <summary>
    /// Key used in registrations: the id as text.
    /// </summary>
    public string Key => Id.ToString();

    /// <summary>
    /// Takes a print profile's unique key; a key that is not a Guid clears the profile.
    /// </summary>
    public void SetPrintProfileKey(string key)
    {
        PrintProfileId = Guid.TryParse(key, out Guid id) ? id : Guid.Empty;
    }

    // ----- visibility (all names read the same flag) -----

    public bool IsShown { get => visible; set => visible = value; }

    public bool Visible { get => visible; set => visible = value; }

    public bool IsVisible { get => visible; set => visible = value; }

    public bool Enabled => visible;

    public bool IsEnabled => visible;

    public bool IsActive => visible;

    public bool Printable => visible;

    public bool IsDisplayed => visible;

    public bool GetVisible() => visible;

    public bool IsExcluded() => !visible;

    public bool IsHighlighted { get; set; }

    // ----- selection -----

    public bool Selected { get => selected; set => selected = value; }

    public bool IsSelected() => selected;

    public bool GetSelected() => selected;

    public void SetSelected(bool value) => selected = value;

    /// <summary>
    /// True when only some elements (not the whole object) are selected.
    /// </summary>
    public bool IsPartlySelected() => partlySelected;

    public void SetPartlySelected(bool value) => partlySelected = value;

    /// <summary>
    /// Id 0 selects the whole object with all its meshes; another id selects the mesh owning it.
    /// </summary>
    public virtual void Select(uint id)
    {
        selected = true;
        if (id == 0u)
        {
            meshes.ForEach(mesh => mesh.Select());
            partlySelected = false;
            return;
        }
        foreach (MeshModel mesh in meshes.Where(mesh => mesh.HasPick(id)))
            mesh.Select();
    }

    /// <summary>
    /// Id 0 clears the whole selection; another id deselects the mesh owning it and clears the
    /// object selection when no mesh stays selected.
    /// </summary>
    public virtual void Deselect(uint id = 0u)
    {
        if (id == 0u)
        {
            selected = false;
            partlySelected = false;
            meshes.ForEach(mesh => mesh.Deselect());
            return;
        }
        foreach (MeshModel mesh in meshes.Where(mesh => mesh.HasPick(id)))
            mesh.Deselect();
        if (!meshes.Any(mesh => mesh.IsSelected()))
            selected = false;
    }

    public void OnSelected(uint pickId) => Select(pickId);

    public void DeselectByPickId(uint id) => Deselect(id);

    /// <summary>
    /// Ends the work on this object: the selection is cleared.
    /// </summary>
    public void Finish(uint id) => Deselect(id);

    public virtual bool HasObjectWithId(uint id)
    {
        return meshes.Any(mesh => mesh.HasPick(id));
    }

    public virtual bool HasSelectedId(uint id)
    {
        return meshes.Any(mesh => mesh.IsSelected() && mesh.HasPick(id));
    }

    /// <summary>
    /// True when a pick id belongs to this object: to one of its meshes or, for a part, to one of
    /// its attached objects.
    /// </summary>
    public bool OwnsIndex(uint id)
    {
        if (HasObjectWithId(id))
            return true;
        return this is ObjectGroup group && group.GetChildren() != null && group.GetChildren().Any(child => child.HasObjectWithId(id));
    }

    public bool ContainsId(uint id) => OwnsIndex(id);

    // ----- meshes -----

    public List<MeshModel> GetMeshes() => meshes;

    public void SetMeshes(List<MeshModel> value) => meshes = value ?? new List<MeshModel>();

    public override List<MeshModel> GetAllMeshes() => meshes;

    public List<MeshModel> GetMeshModels() => meshes;

    public List<MeshModel> GetModels() => meshes;

    public List<MeshModel> GetMeshList() => meshes;

    public List<MeshModel> GetGeometryData() => meshes;

    public List<MeshModel> getModelParts() => meshes;

    public List<MeshModel> GetLayers() => meshes;

    public List<MeshModel> GetTriangles() => meshes;

    public List<MeshModel> GetMeshModelList() => meshes;

    /// <summary>
    /// True when any mesh's transform is sound (MeshModel.HasTransform: it holds no NaN).
    /// </summary>
    public bool HasTransform() => meshes.Any(mesh => mesh.HasTransform());

    public int GetTriangleCount() => meshes.Sum(mesh => mesh.Triangles == null ? 0 : mesh.Triangles.Length);

    /// <summary>
    /// Number of vertices of all meshes.
    /// </summary>
    public int GetTotalVertexCount() => meshes.Sum(mesh => mesh.GetVertices() == null ? 0 : mesh.GetVertexCount());

    public virtual long GetSizeInBytes()
    {
        return meshes.Sum(mesh => mesh.GetByteSize());
    }

    public long GetByteCount() => GetSizeInBytes();

    // ----- volume, surface, size -----

    /// <summary>
    /// Recomputes and caches the enclosed volume (mm3) of all meshes.
    /// </summary>
    public float ComputeVolume()
    {
        volume = meshes.Sum(mesh => mesh.ComputeSignedVolume());
        return volume;
    }

    public float GetVolume() => volume;

    /// <summary>
    /// Recomputes and caches the surface area (mm2): the sum of all triangle areas.
    /// </summary>
    public float ComputeSurfaceArea()
    {
        float area = 0f;
        foreach (MeshModel mesh in meshes)
        {
            if (mesh.Triangles == null)
                continue;
            for (int i = 0; i < mesh.Triangles.Length; i++)
                area += mesh.GetTriangleArea(i);
        }
        surfaceArea = area;
        return area;
    }

    public float GetSurfaceArea() => surfaceArea;

    /// <summary>
    /// Size the object had when it was loaded, before any scaling.
    /// </summary>
    public void SetOriginalSize(Vector33 size) => originalSize = size;

    public Vector33 GetLoadedSize() => originalSize;

    public Vector33 GetOriginalSize() => originalSize;

    public virtual float GetTotalWeight() => volume;

    public virtual float GetSourceHeight() => 0f;

    public virtual float GetSourceDepth() => 0f;

    /// <summary>
    /// Centre of the meshes' transformed bounds.
    /// </summary>
    public virtual Vector33 GetCenter()
    {
        if (meshes.Count == 0)
            return new Vector33(0f, 0f, 0f);
        float x = 0f, y = 0f, z = 0f;
        foreach (MeshModel mesh in meshes)
        {
            Vector33 c = mesh.GetTransformedBoundsCenter();
            x += c.X;
            y += c.Y;
            z += c.Z;
        }
        return new Vector33(x / meshes.Count, y / meshes.Count, z / meshes.Count);
    }

    public virtual Vector33 GetOrigin() => GetCenter();

    public virtual Vector33 ComputeStatistics() => GetCenter();

    // ----- transforms -----

    public void BeginTransform(uint id) => transforming = true;

    public void EndTransform(uint id)
    {
        transforming = false;
        needsUpdate = true;
    }

    public bool IsInTransform() => transforming;

    /// <summary>
    /// Moves the object by a delta. Subclasses that move differently override MoveBy.
    /// </summary>
    public override void Translate(float x, float y, float z)
    {
        MoveBy(x, y, z);
    }

    public virtual void MoveBy(float x, float y, float z)
    {
        foreach (MeshModel mesh in meshes)
            mesh.ApplyScale(x, y, z);
        needsUpdate = true;
    }

    public virtual void MoveBy(Vector33 offset) => MoveBy(offset.X, offset.Y, offset.Z);

    public virtual void ApplyScale(float x, float y, float z)
    {
        MoveBy(x, y, z);
    }

    public virtual void ApplyRotation(float x, float y, float z)
    {
        MoveBy(x, y, z);
    }

    public void translate(float x, float y, float z) => Translate(x, y, z);

    public void TranslateBy(float x, float y, float z) => Translate(x, y, z);

    public void TranslateBy(Vector33 offset) => Translate(offset.X, offset.Y, offset.Z);

    /// <summary>
    /// Moves the object so its centre lands on the given point.
    /// </summary>
    public void SetPosition(Vector33 position)
    {
        Vector33 center = GetCenter();
        Translate(position.X - center.X, position.Y - center.Y, position.Z - center.Z);
    }

    /// <summary>
    /// Rotates the meshes by the given angles (radians) about a centre.
    /// </summary>
    public virtual void ScaleBy(float x, float y, float z, Vector33 center)
    {
        foreach (MeshModel mesh in meshes)
            mesh.ApplyTransform(x, y, z, center, false);
        needsUpdate = true;
    }

    /// <summary>
    /// Rotates the meshes onto new axes.
    /// </summary>
    public virtual void ScaleBy(Vector33 xAxis, Vector33 yAxis, Vector33 zAxis)
    {
        foreach (MeshModel mesh in meshes)
            mesh.ApplyTransform(xAxis, yAxis, zAxis, false);
        needsUpdate = true;
    }

    public void rotate(float x, float y, float z, Vector33 center) => ScaleBy(x, y, z, center);

    /// <summary>
    /// Scales the meshes by factors about an origin; returns the origin.
    /// </summary>
    public virtual Vector33 Layout(float x, float y, float z, Vector33 center)
    {
        foreach (MeshModel mesh in meshes)
            mesh.ApplyScaleAroundOrigin(x, y, z, center);
        needsUpdate = true;
        return center;
    }

    public void ScaleAround(float x, float y, float z, Vector33 center) => Layout(x, y, z, center);

    public void ScaleAbout(float x, float y, float z, Vector33 center) => Layout(x, y, z, center);

    /// <summary>
    /// Turns the object so that direction <paramref name="from"/> points along <paramref name="to"/>,
    /// keeping <paramref name="pivot"/> in place (used to lay a picked face or plane on the platform).
    /// </summary>
    public void RotateToDirection(Vector33 from, Vector33 to, Vector33 pivot)
    {
        double[] a = Normalize(from.X, from.Y, from.Z);
        double[] b = Normalize(to.X, to.Y, to.Z);
        if (a == null || b == null)
            return;
        double[,] r = RotationBetween(a, b);
        Vector33 xAxis = new Vector33((float)r[0, 0], (float)r[1, 0], (float)r[2, 0]);
        Vector33 yAxis = new Vector33((float)r[0, 1], (float)r[1, 1], (float)r[2, 1]);
        Vector33 zAxis = new Vector33((float)r[0, 2], (float)r[1, 2], (float)r[2, 2]);
        ScaleBy(xAxis, yAxis, zAxis);
        // The rotation turns about the origin; moving by pivot - R*pivot keeps the pivot fixed.
        double px = r[0, 0] * pivot.X + r[0, 1] * pivot.Y + r[0, 2] * pivot.Z;
        double py = r[1, 0] * pivot.X + r[1, 1] * pivot.Y + r[1, 2] * pivot.Z;
        double pz = r[2, 0] * pivot.X + r[2, 1] * pivot.Y + r[2, 2] * pivot.Z;
        Translate((float)(pivot.X - px), (float)(pivot.Y - py), (float)(pivot.Z - pz));
    }

    private static double[] Normalize(double x, double y, double z)
    {
        double length = Math.Sqrt(x * x + y * y + z * z);
        if (length < 1e-12)
            return null;
        return new[] { x / length, y / length, z / length };
    }

    /// <summary>
    /// Rotation matrix turning unit vector a onto unit vector b (Rodrigues). Opposite vectors turn
    /// half a revolution about an axis perpendicular to a.
    /// </summary>
    internal static double[,] RotationBetween(double[] a, double[] b)
    {
        double cx = a[1] * b[2] - a[2] * b[1];
        double cy = a[2] * b[0] - a[0] * b[2];
        double cz = a[0] * b[1] - a[1] * b[0];
        double cos = a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        double sin = Math.Sqrt(cx * cx + cy * cy + cz * cz);
        double kx, ky, kz;
        if (sin < 1e-9)
        {
            if (cos > 0)
                return new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            // Half turn: any axis perpendicular to a.
            double[] p = Math.Abs(a[0]) < 0.9 ? new double[] { 1, 0, 0 } : new double[] { 0, 1, 0 };
            double[] k = Normalize(a[1] * p[2] - a[2] * p[1], a[2] * p[0] - a[0] * p[2], a[0] * p[1] - a[1] * p[0]);
            kx = k[0]; ky = k[1]; kz = k[2];
            sin = 0;
            cos = -1;
        }
        else
        {
            kx = cx / sin; ky = cy / sin; kz = cz / sin;
        }
        double t = 1 - cos;
        return new double[,]
        {
            { cos + kx * kx * t, kx * ky * t - kz * sin, kx * kz * t + ky * sin },
            { ky * kx * t + kz * sin, cos + ky * ky * t, ky * kz * t - kx * sin },
            { kz * kx * t - ky * sin, kz * ky * t + kx * sin, cos + kz * kz * t },
        };
    }

    public virtual void ApplyToChildren(Matrix42 matrix, bool flag)
    {
    }

    // ----- update and display hooks -----

    public bool NeedsUpdate() => needsUpdate;

    /// <summary>
    /// Runs the pending update (bounds, buffers) once.
    /// </summary>
    public void ApplyPendingUpdate()
    {
        if (!needsUpdate)
            return;
        needsUpdate = false;
        UpdateBounds();
    }

    public void MarkForUpdate() => needsUpdate = true;

    /// <summary>
    /// Recomputes every mesh's bounds.
    /// </summary>
    public void UpdateBounds()
    {
        foreach (MeshModel mesh in meshes)
            mesh.RecalcBounds();
    }

    /// <summary>
    /// Bakes the meshes' transforms into their vertices.
    /// </summary>
    public void UpdateTransform()
    {
        foreach (MeshModel mesh in meshes)
            mesh.BakeTransform();
        needsUpdate = true;
    }

    public virtual void Draw()
    {
    }

    public virtual void Render()
    {
        Draw();
    }

    public virtual void ClearPick()
    {
        if (!visible)
            return;
        meshes.ForEach(mesh => mesh.ClearPick());
    }

    public virtual void Invalidate()
    {
        needsUpdate = true;
    }

    public void RefreshDisplay() => RefreshRenderer();

    /// <summary>
    /// Drops the GPU buffers so the meshes are uploaded again on the next draw.
    /// </summary>
    public virtual void RefreshRenderer()
    {
        foreach (MeshModel mesh in meshes)
            mesh.ResetBuffers();
    }

    public virtual void ReleaseMeshes()
    {
        foreach (MeshModel mesh in meshes)
            mesh.ResetBuffers();
        meshes.Clear();
    }

    public virtual void DisposeResources()
    {
        foreach (MeshModel mesh in meshes)
            mesh.ResetBuffers();
    }

    public virtual void ResetDisplayOptions()
    {
        foreach (MeshModel mesh in meshes)
            mesh.DisplayOptions = new GumballOptions(true, true, false, false);
    }

    public virtual void ResetGumballOptions() => ResetDisplayOptions();

    public virtual void UpdateDisplayOptions()
    {
    }

    public virtual void FSetOGLToDefault()
    {
    }

    public virtual void InitializeShape()
    {
    }

    /// <summary>
    /// Called when the scene changed: refreshes what depends on the meshes.
    /// </summary>
    public virtual void OnObjectsChanged()
    {
        ApplyPendingUpdate();
    }

    /// <summary>
    /// Clears the display flags of every mesh.
    /// </summary>
    public virtual void ClearDisplayOptions()
    {
        ResetDisplayOptions();
    }

    /// <summary>
    /// Meshes the object is drawn with; by default its own meshes.
    /// </summary>
    public virtual List<MeshModel> CreateRenderGroups() => meshes;

    // ----- copies and properties -----

    /// <summary>
    /// Copy with its own mesh list holding cloned meshes and a new id.
    /// </summary>
    protected override ObjectCopy CopyState()
    {
        Bag copy = (Bag)base.CopyState();
        copy.meshes = meshes.Select(mesh => mesh.Clone()).ToList();
        copy.Id = Guid.NewGuid();
        return copy;
    }

    protected virtual object CloneCore() => CopyState();

    /// <summary>
    /// Properties shown for the object; the base object adds none, parts add their bounds.
    /// </summary>
    public virtual List<Expression> GetPropertyList()
    {
        return new List<Expression>();
    }

    private const short OwnPropertyCount = 4;

    /// <summary>
    /// Number of values Bag itself writes after its depth marker.
    /// </summary>
    public virtual short PropertyCount => OwnPropertyCount;

    /// <summary>
    /// Writes the depth marker and the base data of the object: id, name, visibility and meshes.
    /// Deserialize reads them back in the same order.
    /// </summary>
    public virtual void Serialize(SettingsWriter writer)
    {
        SerializationHelper.ApplyDepth(writer, OwnPropertyCount);
        writer.Write(Id);
        writer.Write(objectName);
        writer.Write(visible);
        writer.Write<MeshModel>(meshes);
    }

    public virtual void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
        Id = reader.ReadGuid();
        objectName = reader.ReadString();
        visible = reader.ReadBool();
        meshes = reader.ReadComponents<MeshModel>() ?? new List<MeshModel>();
    }

    // Older names of the same two methods.

    public virtual void WriteProperties(SettingsWriter writer) => Serialize(writer);

    public virtual void ReadProperties(IValueReader reader) => Deserialize(reader);

    public void LoadProperties(IValueReader reader) => Deserialize(reader);
}
