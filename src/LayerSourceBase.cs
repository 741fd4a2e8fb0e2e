using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Common part of the layer sources: uniform layers of the profile's layer height, profile
/// exposures (bottom layers, then normal), the outdated flag and the names of ILayerSource.
/// A subclass that lists ILayerSource again and has its own public LoadLayers or
/// GetLayerExposure takes over those calls.
/// </summary>
internal abstract class LayerSourceBase : SliceCollection, ILayerSource
{
    private bool outdated = true;

    protected LayerSourceBase()
        : base(true, false, false)
    {
    }

    protected LayerSourceBase(bool isPreview, bool isHollow, bool isCapped)
        : base(isPreview, isHollow, isCapped)
    {
    }

    private ILayerSource Self => this;

    public virtual void LoadLayers(List<ObjectGroup> objects, PrintProfile profile)
    {
        RebuildSlices(profile, ModelMath.GetMaxHeight(objects), profile == null ? 0f : profile.LayerThickness / 1000f);
    }

    public void CreateZLayers(List<ObjectGroup> parts, PrintProfile profile)
    {
        Self.LoadLayers(parts, profile);
        outdated = false;
    }

    public void Slice(List<ObjectGroup> objects, PrintProfile profile) => CreateZLayers(objects, profile);

    public void PlanLayers(List<ObjectGroup> parts, PrintProfile profile) => CreateZLayers(parts, profile);

    public virtual int GetLayerExposure(int index, PrintProfile profile, Machine machine)
    {
        int bottomLayers = machine == null ? profile.ExposureNrOfBottomLayers : profile.GetNrOfBottomLayers(machine.Type);
        return index < bottomLayers ? profile.ExposureTimeBottom : profile.ExposureTime;
    }

    public int GetExposureTime(int index, PrintProfile profile, Machine machine) => Self.GetLayerExposure(index, profile, machine);

    public int GetLayerExposureTime(int index, PrintProfile profile, Machine machine) => Self.GetLayerExposure(index, profile, machine);

    public Segment2 GetLayer(int index) => GetSlice(index);

    public Segment2 GetLayerAt(int index) => GetSlice(index);

    public int GetLayerCount() => SliceCount;

    public int GetSliceCount() => SliceCount;

    public List<Segment2> GetSliceParameters() => GetSlices();

    public List<Segment2> GetLayers() => GetSlices();

    /// <summary>One bar per layer between 16 px margins; thick layers light, thin layers dark.</summary>
    public virtual SKBitmap CreateThicknessBitmap(int width, int height, SKColor background)
    {
        SKBitmap bitmap = new SKBitmap(width, height);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(background);
            List<Segment2> slices = GetSlices();
            if (slices.Count > 0)
            {
                const int margin = 16;
                float rowHeight = (float)(height - 2 * margin) / slices.Count;
                float maxWidth = slices.Max(s => s.Width);
                float minWidth = slices.Min(s => s.Width);
                using (SKPaint paint = new SKPaint())
                {
                    for (int i = 0; i < slices.Count; i++)
                    {
                        float blend = maxWidth == minWidth ? 0.5f : (slices[i].Width - minWidth) / (maxWidth - minWidth);
                        byte grey = (byte)(60 + 180 * blend);
                        paint.Color = new SKColor(grey, grey, grey);
                        float top = height - margin - (i + 1) * rowHeight;
                        canvas.DrawRect(new SKRect(margin, top, width - margin, top + System.Math.Max(1f, rowHeight)), paint);
                    }
                }
            }
        }
        return bitmap;
    }

    public bool IsOutdated() => outdated;

    public void SetOutdated(bool value) => outdated = value;

    public bool GetOutdated() => outdated;

    public bool HasLayers() => SliceCount > 0;

    public bool HasUniformLayers()
    {
        List<Segment2> slices = GetSlices();
        return slices.Count == 0 || slices.All(s => System.Math.Abs(s.Width - slices[0].Width) < 1e-6f);
    }
}
