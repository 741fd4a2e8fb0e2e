/*
 * Draws one shared shape many times in a single instanced GPU call. SetBuffers stores per-instance
 * transform and optional color arrays, plus the ConfigFlags object that supplies the shared vertex
 * and color buffers, and marks the buffers dirty. DrawBuffers calls Begin when no vertex array
 * exists or the data is dirty. Begin uploads the arrays, then drops the CPU copies, and returns
 * early until SetBuffers supplies new ones. Render and ClearPick set uniforms on the shared shape
 * before drawing, and End deletes the GPU objects. Serialization keeps only the instance count.
 */
using System;

[FileType(FCore.io.FTypes.FGeometryInstanced)]
internal sealed class InstancedGeometry : MeshModel, ISerializableSettings
{
    /// <summary>
    /// Per-instance arrays, held only from SetBuffers until the next Begin uploads them.
    /// </summary>
    private Vector4[] _transforms = null!, _colors = null!;
    private int _instanceCount;
    /// <summary>
    /// A value of -1 means no GPU buffer is allocated, and End checks for it before deleting.
    /// </summary>
    private int _idVertTransform = -1, _idVertColor = -1;

    /// <summary>
    /// Supplies the shared vertex and color buffers, the vertex and triangle counts and the uniform
    /// setup.
    /// </summary>
    private ConfigFlags _instances;
    public InstancedGeometry() { }
    /// <summary>
    /// Vertex and triangle lists stay empty because the drawn shape comes from _instances.
    /// </summary>
    public InstancedGeometry(SkiaSharp.SKColor c) : base(c)
    {
        SetVertices([]);
        SetTriangles([]);
        DisplayOptions = new GumballOptions(true, false, false, false);
        DisplayOptions.SecondarySecond = true;
        DisplayOptions.PrimarySecond = false;
    }
    public InstancedGeometry Clone7()
        => (InstancedGeometry)this.CloneCore();
    protected override MeshModel CloneCore()
        => (InstancedGeometry)base.CloneCore();
    #region [Rendering] ____________________________________________________
    /// <summary>
    /// Set to 1 to match the single int written after the base data.
    /// </summary>
    public short PropertyCount => 1;
    /// <inheritdoc/>
    public void Serialize(SettingsWriter w)
    {
        if (!SerializationHelper.SkipBaseData)
            base.Serialize(w);

        // The depth marker comes before the count, and Deserialize reads them in the same order.
        SerializationHelper.ApplyDepth(w, PropertyCount);
        w.WriteInt(_instanceCount);
    }

    /// <inheritdoc/>
    public void Deserialize(IValueReader r)
    {
        if (!SerializationHelper.SkipBaseData)
            base.Deserialize(r);

        SerializationHelper.LoadDepth(r);
        // Only the count is restored; until SetBuffers runs again, Begin has no arrays and does
        // nothing.
        _instanceCount = r.ReadInt();
        Process();
    }
    /// <summary>
    /// For example, 10 instances of a 12-triangle shape give 120 ids.
    /// </summary>
    public override int GetTriangleIdCount()
        => _instanceCount * _instances.TriangleCount();
    public override float ComputeVolume()
        => 0f;
    public override float ComputeSignedVolume()
        => 0f;

    public void SetBuffers(
        Vector4[] transforms,
        Vector4[] color,
        ConfigFlags instances)
    {
        _transforms = transforms;
        _colors = color;
        _instances = instances;
        // The count follows the transforms length, so 50 transforms draw 50 copies.
        _instanceCount = transforms.Length;
        // Forces the next DrawBuffers to run Begin and re-upload.
        BufferDirty = true;
    }

    public override void Begin()
    {
        // Returning leaves any existing vertex array untouched.
        if (_transforms == null ||
            _instances == null)
            return;

        // Old buffers are deleted first so their ids are not lost when new ones are generated.
        if (VertexArray != -1)
            End();
        //Create unique graphics buffers

        AppStartup.GetThemeManager().GenVertexArrays(1, out VertexArray);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        // Attributes 0 and 1 read three floats per vertex from the shared position and color
        // buffers.
        _instances?.VertexBuffer.Bind();
        AppStartup.GetThemeManager().EnableVertexAttribArray(0);
        AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false,
            Vector33.SizeInBytes, 0);

        _instances?.ColorBuffer.Bind();
        AppStartup.GetThemeManager().EnableVertexAttribArray(1);
        AppStartup.GetThemeManager().VertexAttribPointer(1, 3, VertexAttribType.Float, false,
            Vector33.SizeInBytes, 0);

        //Describe instance transform data
        _idVertTransform = AppStartup.GetThemeManager().GenBuffer();
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, _idVertTransform);
        // The byte size is the element count times Vector4.SizeInBytes.
        AppStartup.GetThemeManager().BufferData<Vector4>(BufferTarget.ArrayBuffer,
            (IntPtr)(_transforms.Length * Vector4.SizeInBytes),
            _transforms, BufferUsage.StaticDraw);

        AppStartup.GetThemeManager().EnableVertexAttribArray(2);
        AppStartup.GetThemeManager().VertexAttribPointer(2, 4, VertexAttribType.Float, false,
            Vector4.SizeInBytes, 0);
        // A divisor of 1 advances attribute 2 once per instance rather than once per vertex.
        AppStartup.GetThemeManager().VertexAttribDivisor(2, 1);

        // Colors are optional; without them attribute 3 stays disabled.
        if (_colors != null)
        {
            _idVertColor = AppStartup.GetThemeManager().GenBuffer();
            AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, _idVertColor);
            AppStartup.GetThemeManager().BufferData<Vector4>(BufferTarget.ArrayBuffer,
                (IntPtr)(_colors.Length * Vector4.SizeInBytes),
                _colors, BufferUsage.StaticDraw);

            AppStartup.GetThemeManager().EnableVertexAttribArray(3);
            AppStartup.GetThemeManager().VertexAttribPointer(3, 4, VertexAttribType.Float, false,
                Vector4.SizeInBytes, 0);
            AppStartup.GetThemeManager().VertexAttribDivisor(3, 1);
        }

        // Unbinding keeps later buffer calls from altering this vertex array.
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
        AppStartup.GetThemeManager().BindVertexArray(0);
        BufferDirty = false;

        // The data now lives on the GPU, so the CPU arrays are released.
        _transforms = null!;
        _colors = null!;
    }
    public override void DrawBuffers()
    {
        //draw geometry
        if (VertexArray == -1 || BufferDirty)
            Begin();

        AppStartup.GetThemeManager().BindVertexArray(VertexArray);

        // Stays 0 with no shared shape, so the draw emits no vertices.
        int pCount = 0;
        if (_instances != null)
            pCount = _instances.VertexCount();

        // Draws pCount vertices for each of the _instanceCount instances.
        AppStartup.GetThemeManager().DrawArraysInstanced(
            DrawMode.Triangles, 0, pCount, _instanceCount);

        AppStartup.GetThemeManager().BindVertexArray(0);
    }
    /// <inheritdoc/>
    public override void Render(
        Nullable<DrawOptions> polyMode = null, ImageHolder term = null)
    {
        // Passes 0 where ClearPick passes the pick mask.
        _instances?.ApplyUniforms(
            PendingTransform,
            DrawingHelpers.ToNormalizedRgba(GetDisplayColor()),
            0u);

        //called always after setting. Just to have sure changes in
        //orientation takes have been flushed to GPU
        DrawBuffers();

        ServiceRegistry.ResetLog();
    }
    public override int GetPickId()
    {
        if (_instances == null)
            return 0;

        // Uses the same formula as GetTriangleIdCount, and gives 0 when no shared shape is set.
        int size = _instanceCount * _instances.TriangleCount();

        return size;
    }
    public override void ClearPick()
    {
        // Pick pass: the identity matrix and the pick mask replace the render uniforms.
        IPickable pickable = this;
        pickable.SetPick();

        _instances?.ApplyUniforms(
           Matrix42.Identity,
           DrawingHelpers.ToNormalizedRgba(GetColor()),
           pickable.GetPickMask());

        DrawBuffers();

        ServiceRegistry.ResetLog();
    }
    #endregion _____________________________________________________________
    /// <summary>
    /// Only forgets the ids; End deletes the GPU objects before calling this.
    /// </summary>
    public override void ResetBuffers()
    {
        _idVertTransform = -1;
        _idVertColor = -1;
        VertexArray = -1;
    }

    public override void End()
    {
        // Each object is deleted only if it was allocated.
        if (_idVertTransform != -1)
            AppStartup.GetThemeManager().DeleteBuffer(_idVertTransform);

        if (_idVertColor != -1)
            AppStartup.GetThemeManager().DeleteBuffer(_idVertColor);

        if (VertexArray != -1)
            AppStartup.GetThemeManager().DeleteVertexArray(VertexArray);

        ResetBuffers();
    }
}
