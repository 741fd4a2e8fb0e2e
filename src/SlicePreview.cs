/*
 * Renders sliced toolpath layers as colored line segments. Layers map a float key to lists of
 * arrow lines; BuildVertexData flattens every line into two vertices and two colors, shifted down
 * by half a layer thickness, and uploads them to a mesh buffer. Render draws that buffer through
 * the outline shader while slicing is active, and otherwise builds it on first use and draws it
 * directly. Model loading and reading defer to the base except during a symmetry check, then
 * record depth with a property count of zero.
 */
using System.Collections.Generic;
using System.Linq;
using static FCore.io.FTypes;
using FCore.objects;

[CriticalFeature(FCore.io.FTypes.FGcodeFileDisplay)]
internal sealed class SlicePreview : RenderContext, IModelProvider
{
    private Dictionary<float, List<ArrowLine>> layers;

    private float layerOffset;

    private MeshBuffer meshBuffer = new MeshBuffer(ResourceStrings.GetString(1582455112));

    public SlicePreview()
        : base(ResourceStrings2.ljg())
    {
    }

    /// <summary>
    /// Only this constructor creates an empty layer dictionary; after the parameterless one, layers
    /// stays null until SetLayers is called.
    /// </summary>
    public SlicePreview(string filePath)
        : base(filePath)
    {
        SetLayers(new Dictionary<float, List<ArrowLine>>());
        SetVertical(AppSettings.GetSettings().DisplayObjectNames);
        SetMode(ItemKind3.Top1);
    }

    public Dictionary<float, List<ArrowLine>> GetLayers()
    {
        return layers;
    }

    public void SetLayers(Dictionary<float, List<ArrowLine>> saved_slices)
    {
        layers = saved_slices;
    }

    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    public void LoadModel(IValueSetter owerwritePropFilter)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.LoadModel(owerwritePropFilter);
        }
        SerializationHelper.ApplyDepth(owerwritePropFilter, PropertyCount);
    }

    public void ReadModel(IValueReader prop)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.ReadModel(prop);
        }
        SerializationHelper.CaptureDepth(prop);
    }

    public override void RefreshBoxes()
    {
    }

    public void BuildVertexData()
    {
        Vector3[] positions = default(Vector3[]);
        Dictionary<float, List<ArrowLine>> dictionary = GetLayers();
        // Two vertices per line: with 3 lines in total, both arrays get 6 entries.
        int lineCount = dictionary.Sum(a => a.Value.Count);
        positions = new Vector3[lineCount * 2];
        Vector3[] colorBuffer = new Vector3[lineCount * 2];
        Vector3[] colors = colorBuffer;
        float layerThickness = AppSettings.GetPrintProfile().LayerThickness;
        // Divided by 1000 before use; for example 200 becomes 0.2, giving a Z offset of -0.1.
        layerThickness /= 1000f;
        Vector3 offset = new
            Vector3(0f, 0f, (0f - layerThickness) / 2f);
        int index = 0;
        foreach (List<ArrowLine> value in GetLayers().Values)
        {
            foreach (ArrowLine item in value)
            {
                // Both endpoints get the same color, so each segment is drawn in one flat color.
                colors[index * 2] = BitmapHelpers.ToNormalizedRgb(item.ColorD);
                colors[index * 2 + 1] = BitmapHelpers.ToNormalizedRgb(item.ColorD);
                positions[index * 2] = item.Start + offset;
                positions[index * 2 + 1] = item.End + offset;
                index++;
            }
        }
        meshBuffer.SetData(positions, colors);
    }

    public override void Render()
    {
        // Returns without drawing anything while IsShown is false.
        if (!IsShown)
        {
            return;
        }
        if (AppSettings.isSliceActive)
        {
            Graphics2.GetOutlineShader().Apply(Matrix4.None2, layerOffset);
            meshBuffer.Draw();
            Graphics2.GetOutlineShader().Unbind();
        }
        else
        {
            // Vertex data is built only while the buffer has no handle; once it has one, the
            // existing data is drawn as is.
            if (!meshBuffer.HasHandle())
            {
                BuildVertexData();
            }
            meshBuffer.DrawWith(Matrix4.None2);
        }
    }

    public override void DisposeResources()
    {
        base.DisposeResources();
        meshBuffer.Suspend();
    }
}
