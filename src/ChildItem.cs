/*
 * Gathers several independent pieces of a model-editing program. KeystreamCipher XORs byte data
 * with 32-bit keystream words drawn from two seeds, so running Transform again with the same seeds
 * restores the input. ChildItem keeps a settings object and a render context, serializes the
 * settings and averages its children's bounds centers. ExposureTime and DensityScale are plain
 * value holders, and the two canvas layers draw small icons in fractional coordinates.
 * ModelProcessingTask slices each model in turn through a distance grid and lookup tables, then
 * reports the collected batch to its callback.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

class KeystreamCipher
{
    uint state;
    uint increment;
    public KeystreamCipher(uint parseSeed, uint playerSeed)
    {
        increment = parseSeed % 17188 * 883106353u;
        state = (playerSeed ^ 1068311058u) * (parseSeed % 17188) * 1225822525u;
    }
    /// <summary>
    /// Returns the current state and then advances it by increment, so the words form an arithmetic
    /// sequence that wraps modulo 2^32 in C#'s default unchecked context; a parseSeed that is a
    /// multiple of 17188 makes both terms 0, so every word is 0.
    /// </summary>
    public uint NextValue()
    {

        uint num = state;
        state += increment;
        return num;
    }

    public static byte[] Transform(uint seed, uint playerseed, byte[] data)
    {
        KeystreamCipher rng = new KeystreamCipher(seed, playerseed);


        // Pads the data to whole 4-byte words: length 6 gives notmulti 2 and a length of 8, while
        // length 8 gives notmulti 4 and no resize. Array.Resize allocates a new array, so only
        // inputs whose length is already a multiple of 4 are rewritten in the caller's array.
        var notmulti = 4 - (data.Length % 4);
        if (notmulti < 4)
            Array.Resize(ref data, data.Length + notmulti);



        for (int i = 0; i < data.Length / 4; i++)
        {
            // Each word is read little-endian and XORed with the next keystream value;
            // BitConverter writes it back in machine byte order, which matches the read on
            // little-endian hardware.
            byte[] newbyte = BitConverter.GetBytes(((uint)(data[i * 4] | (data[(i * 4) + 1] << 8) | (data[(i * 4) + 2] << 16) | (data[(i * 4) + 3] << 24))) ^ rng.NextValue());
            for (int j = 0; j < 4; j++)
                data[(i * 4) + j] = newbyte[j];
        }




        // Trims the padding so the output length equals the input length; an empty input passes
        // through the loop untouched and comes back as the same array.
        if (notmulti < 4)
            Array.Resize(ref data, data.Length - notmulti);


        return data;
    }
}




[CriticalFeature(FCore.io.FTypes.FAttachedObject)]
public partial class ChildItem : EditableObject, IModelProvider
{
    FAttachedObjectSettings settings;
    RenderContext model;
    // Items made without an owner or settings start with neither (CloneCore keeps null settings null).
    public ChildItem()
    {
    }

    public ChildItem(RenderContext forthis, FAttachedObjectSettings settings, string name) : base(name)
    {
        SetModel(forthis);
        SetSettings(settings);
    }
    public FAttachedObjectSettings GetSettings()
    {
        return this.settings;
    }
    public void SetSettings(FAttachedObjectSettings attachedTypes)
    {
        this.settings = attachedTypes;
    }
    /// <summary>
    /// The value LoadModel hands to ApplyDepth before writing the one settings object.
    /// </summary>
    public override short PropertyCount
    {
        get
        {
            return 1;
        }
    }
    /// <summary>
    /// Writes the base state (skipped in legacy format), then the depth marker, then the settings;
    /// ReadModel consumes them in the same order, so the two methods must change together.
    /// </summary>
    public override void LoadModel(IValueSetter FStream)
    {
        if (!SerializationHelper.IsLegacyFormat)
            base.LoadModel(FStream);

        SerializationHelper.ApplyDepth(FStream, PropertyCount);
        FStream.Assign<FAttachedObjectSettings>(GetSettings());
    }
    public override void ReadModel(IValueReader FStream)
    {
        if (!SerializationHelper.IsLegacyFormat)
            base.ReadModel(FStream);
        SerializationHelper.LoadDepth(FStream);
        SetSettings(FStream.ReadItem<FAttachedObjectSettings>());
    }
    public RenderContext GetModel()
    {
        return this.model;
    }
    public void SetModel(RenderContext forthis)
    {
        this.model = forthis;
    }
    public ChildItem Copy()
    {
        return (ChildItem)CloneCore();
    }
    /// <summary>
    /// Whatever base.CloneCore put in the clone's settings is replaced by the object returned from
    /// Copy().
    /// </summary>
    protected override EditableObject CloneCore()
    {
        ChildItem fao = (ChildItem)base.CloneCore();
        if (this.GetSettings() != null)
            fao.SetSettings(this.GetSettings().Copy());
        return fao;
    }
    /// <summary>
    /// Averages the X, Y and Height of child bounds centers. A marked item uses only highlighted
    /// children when any exist, or else all children, or Vector3.Zero2 with none. An unmarked item
    /// averages its children only when it has more than one; otherwise it asks its render context,
    /// and falls back to Vector3.Zero2. Highlighted centers with X 1 and 3 give X 2.
    /// </summary>
    public override Vector3 GetAverageSize()
    {
        if (IsMarked() == true)
        {
            var allresults = GetChildren();
            if (allresults.Count(x => x.IsHighlighted() == true) > 0)
            {
                var found = GetChildren().Where(s => s.IsHighlighted() == true);
                var avg = found.Average(x => x.GetBoundsCenter().X);
                var materials = GetChildren().Where(x => x.IsHighlighted() == true);
                var visible = GetChildren().Where(x => x.IsHighlighted() == true);
                return new Vector3(avg, materials.Average(x => x.GetBoundsCenter().Y), visible.Average(x => x.GetBoundsCenter().Height));
            }
            else
            {
                if (GetChildren().Count == 0)
                    return Vector3.Zero2;
                else return new Vector3(GetChildren().Average(x => x.GetBoundsCenter().X), GetChildren().Average(x => x.GetBoundsCenter().Y), GetChildren().Average(x => x.GetBoundsCenter().Height));
            }
        }
        else if (GetChildren().Count > 1)
            return new Vector3(GetChildren().Average(x => x.GetBoundsCenter().X), GetChildren().Average(x => x.GetBoundsCenter().Y), GetChildren().Average(x => x.GetBoundsCenter().Height));
        else if (GetModel() != null)
            return GetModel().GetAverageSize();

        return Vector3.Zero2;

    }
    public virtual void OnSettingsChanged(FAttachedObjectSettings obj)
    {

    }

    /// <summary>
    /// Passes the arguments to each child's ScaleBy in the same dx, dz, dy order; the foreach casts
    /// every child to Mesh, so a child of another type throws InvalidCastException.
    /// </summary>
    public virtual void Transform(float dx, float dz, float dy, Vector3 position)
    {
        foreach (Mesh x in GetChildren())
        {
            x.ScaleBy(dx, dz, dy, position);
        }
    }

    public bool IsCompatible()
    {
        // True only for FileItem or FolderItem instances, including their subclasses.
        if (this is FileItem) return true;
        if (this is FolderItem) return true;
        return false;
    }

}
/// <summary>
/// Holds a value with its default, limits, alarm limits, step and display text; setters store
/// whatever they receive, and nothing keeps current between min and max.
/// </summary>
class ExposureTime
{
    string typeText;
    double current;
    double defaultValue;
    double max;
    double min;
    double maxAlarm;
    double minAlarm;
    double step;
    int decimals;
    string tooltipText;
    string displayName;
    string unitText;
    bool isVisible;
    bool isEnabled;
    public string Type { get => typeText; set => typeText = value; }
    public double currentvalue { get => current; set => current = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => max; set => max = value; }
    public double minvalue { get => min; set => min = value; }
    public double maxalarmvalue { get => maxAlarm; set => maxAlarm = value; }
    public double minalarmvalue { get => minAlarm; set => minAlarm = value; }
    public double stepvalue { get => step; set => step = value; }
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => tooltipText; set => tooltipText = value; }
    public string showname { get => displayName; set => displayName = value; }
    public string Unit { get => unitText; set => unitText = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }

}

class ConcentricRingsLayer : CanvasBase
{
    protected override void Draw()
    {
        // Five horizontal lines spaced 0.18 apart, at y 1, 0.82, 0.64, 0.46 and 0.28.
        for (int i = 0; i < 5; i++)
        {
            DrawLine(0.15f, 1 - i * 0.18f, 1, 1 - i * 0.18f, ThemeConfig.GetAccentFillColor(), 2);
        }
        DrawLine(0.9f, 0.9f, 0.6f, 0.6f, ForegroundColor(), 2);
        DrawFilledOval(ForegroundColor(), 0.2f, 0.2f, 0.6f, 0.6f);
        // Drawn after the larger oval so that its inverse-colored center covers the middle and
        // leaves a ring.
        DrawFilledOval(InverseColor(), 0.3f, 0.3f, 0.4f, 0.4f);
    }
}
class DensityScale
{
    string typeText;
    double current;
    double defaultValue;
    double max;
    double min;
    double maxAlarm;
    double minAlarm;
    double step;
    int decimals;
    string tooltipText;
    string displayName;
    string unitText;
    bool isVisible;
    bool isEnabled;
    public string Type { get => typeText; set => typeText = value; }
    public double currentvalue { get => current; set => current = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => max; set => max = value; }
    public double minvalue { get => min; set => min = value; }
    public double maxalarmvalue { get => maxAlarm; set => maxAlarm = value; }
    public double minalarmvalue { get => minAlarm; set => minAlarm = value; }
    public double stepvalue { get => step; set => step = value; }
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => tooltipText; set => tooltipText = value; }
    public string showname { get => displayName; set => displayName = value; }
    public string Unit { get => unitText; set => unitText = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}
class TriangleMarkerLayer : CanvasBase
{
    protected override void Draw()
    {
        // Triangle with its apex at top center (0.5, 0) and its base along y 0.95.
        DrawPolygon(new SkiaSharp.SKPoint[] {
                        new SkiaSharp.SKPoint(0.5f,0),
                        new SkiaSharp.SKPoint(0.95f, 0.95f),
                        new SkiaSharp.SKPoint(0.05f, 0.95f)
        }, HighlightColor(), true, ResourceStrings.GetString(1582529214), 1);
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582536372), 0.45f, 0.3f, 1, true);
    }
}
class ModelProcessingTask : ComputeTask, IComputeJob, System.IDisposable
{
    List<RenderContext> FToSlice;
    /// <summary>
    /// Stays 100 when the thickness constructor is used; Execute derives a thickness from it only
    /// when whichthickness fails its range check.
    /// </summary>
    int NumberOfSlices = 100;
    SupportBatch FGCode;
    CellLookupTables Slicer;
    /// <summary>
    /// Viewer and Slicer are kept in fields so that Abort can cancel whichever stage is running.
    /// </summary>
    SignedDistanceGrid Viewer;
    float whichthickness;
    float Zheight;
    public ModelProcessingTask(LogCallback eval, CommandCallback parent, List<RenderContext> toslice, int numberofslices, float z) : base(parent, eval)
    {
        FToSlice = toslice;
        NumberOfSlices = numberofslices;
        FGCode = new SupportBatch();
        Zheight = z;
    }
    public ModelProcessingTask(LogCallback eval, CommandCallback parent, List<RenderContext> toslice, float whichthickness, float z) : base(parent, eval)
    {
        FToSlice = toslice;
        FGCode = new SupportBatch();
        Zheight = z;
        this.whichthickness = whichthickness;

    }
    public override void Abort()
    {
        if (Viewer != null)
            Viewer.IsCancelled = true;
        if (Slicer != null)
            Slicer.IsCancelled = true;
        base.Abort();
    }
    protected override void Execute()
    {
        foreach (var p in FToSlice)
        {
            // failedFlag is checked between stages, so a failure stops the loop at the next
            // boundary and the jobs gathered so far are still reported.
            if (failedFlag == true)
                break;
            var obj = p;
            var first = obj.GetMeshes().FirstOrDefault();
            // A model with no children is skipped, and later models are still sliced.
            if (first == null)
                continue;
            // Recomputed when the thickness is unset or at least a tenth of the box's largest
            // dimension. The count NumberOfSlices / 3 - 33 uses integer division, so 100 gives 0
            // and 300 gives 67. Because whichthickness is a field, a value computed for one model
            // carries over to later models that pass the check.
            if (whichthickness <= 0 || whichthickness >= obj.GetPrimaryBox().GetSize().MaxComponent() / 10)
                whichthickness = CellLookupTables.ComputeThickness(obj.GetPrimaryBox().GetSize(), NumberOfSlices / 3 - 33);
            if (failedFlag == true)
                break;
            // Progress moves to 20, 40 and 60 out of 100 as each model enters the grid, table and
            // job stages.
            GetContext().Invoke(ResourceStrings2.SlicingModel(), 20, 100, obj.Name);
            // Only the first mesh of each model is sliced.
            Viewer = new SignedDistanceGrid(first, whichthickness, true, Zheight, false, null);
            Viewer.Compute();
            if (failedFlag == true)
                break;
            GetContext().Invoke(ResourceStrings2.ProcessingSlices(), 40, 100, obj.Name);
            Slicer = new CellLookupTables(Viewer, Zheight, true);
            Slicer.Build();
            if (failedFlag == true)
                break;
            GetContext().Invoke(ResourceStrings2.GeneratingGCode(), 60, 100, obj.Name);
            DocumentJob textt = new DocumentJob(obj, new List<Mesh>() { (Mesh)Slicer.GetResult() });
            FGCode.Add(textt);
            MemoryCompactor.CollectGarbage();
            if (failedFlag == true)
                break;
        }
        // Reached both when the loop finishes and after any break, so the callback receives
        // failedFlag together with the jobs FGCode holds at that point.
        runningFlag = false;
        configuration.Invoke(failedFlag, FGCode, null);
    }
}
