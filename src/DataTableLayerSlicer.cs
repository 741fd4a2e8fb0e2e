using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Layer plan from the profile's thickness table (layer mode DataTable): one
/// "count thickness-in-µm exposure-in-ms" row per line, read up to the top of the models; the
/// last row repeats when the table is shorter than the models. Exposures come from the table.
/// </summary>
internal sealed class DataTableLayerSlicer : LayerSlicerBase, IProfileManager
{
    private readonly List<int> exposures = new List<int>();

    public DataTableLayerSlicer()
        : base(true, false, false)
    {
    }

    public override void BuildLayers(List<RenderContext> models, PrintProfile profile)
    {
        GetLayers().Clear();
        exposures.Clear();
        if (profile == null)
        {
            return;
        }
        float top = LayerMath.GetMaxHeight(models);
        float height = 0f;
        float thickness = 0f;
        int exposure = profile.ExposureTime;
        using (StringReader reader = new StringReader(profile.LayerThicknessData ?? string.Empty))
        {
            string line;
            while ((line = reader.ReadLine()) != null && height < top)
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 3
                    || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int count)
                    || !float.TryParse(parts[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float microns)
                    || !float.TryParse(parts[2].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float ms))
                {
                    continue;
                }
                thickness = microns / 1000f;
                exposure = (int)ms;
                for (int i = 0; i < count && height < top && thickness > 0f; i++)
                {
                    Add(ref height, thickness, exposure);
                }
            }
        }
        if (GetLayers().Count == 0)
        {
            // No usable row: uniform layers of the profile's layer height.
            base.BuildLayers(models, profile);
            exposures.AddRange(Enumerable.Repeat(profile.ExposureTime, GetLayers().Count));
            return;
        }
        while (height < top && thickness > 0f)
        {
            Add(ref height, thickness, exposure);
        }
    }

    private void Add(ref float height, float thickness, int exposure)
    {
        GetLayers().Add(new BatchItem(thickness, height + thickness / 2f, GetLayers().Count));
        exposures.Add(exposure);
        height += thickness;
    }

    /// <summary>Exposure (ms) of layer layer: from the table, else the profile's.</summary>
    public int GetLayerLimit(int layer, PrintProfile profile, Machine machine)
    {
        return layer >= 0 && layer < exposures.Count ? exposures[layer] : profile.ExposureTime;
    }

    /// <summary>One bar per layer between 16 px margins; thick layers light, thin layers dark.</summary>
    public SKBitmap RenderPreview(int width, int height, SKColor background)
    {
        SKBitmap bitmap = new SKBitmap(System.Math.Max(1, width), System.Math.Max(1, height));
        using (SKCanvas canvas = new SKCanvas(bitmap))
        using (SKPaint paint = new SKPaint())
        {
            canvas.Clear(background);
            List<BatchItem> layers = GetLayers();
            if (layers.Count > 0)
            {
                const int margin = 16;
                float row = (float)(height - 2 * margin) / layers.Count;
                float max = layers.Max(l => l.Thickness), min = layers.Min(l => l.Thickness);
                for (int i = 0; i < layers.Count; i++)
                {
                    float blend = max == min ? 0.5f : (layers[i].Thickness - min) / (max - min);
                    byte grey = (byte)(60 + 180 * blend);
                    paint.Color = new SKColor(grey, grey, grey);
                    float y = height - margin - (i + 1) * row;
                    canvas.DrawRect(new SKRect(margin, y, width - margin, y + System.Math.Max(1f, row)), paint);
                }
            }
        }
        return bitmap;
    }
}
