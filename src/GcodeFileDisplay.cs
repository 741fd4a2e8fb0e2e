/*
 * Overlay object that draws toolpath segments, stored in a dictionary of segment lists, as colored
 * line pairs. BuildVertices flattens every segment into start and end points lowered by half a
 * layer. Draw only draws while the object is selected, and it builds vertices only when the
 * renderer has no main handle. Serialization stores no properties of its own.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.mesh;
using FCore.objects;
using SkiaSharp;

[FileType(FTypes.FGcodeFileDisplay)]
internal sealed class GcodeFileDisplay : ObjectGroup, ISerializableSettings
{
    /// <summary>
    /// Only the list values are used when building vertices; the float keys play no part there.
    /// </summary>
    private Dictionary<float, List<ArrowSegment>> _parts;
    private float _initialZ;
    private PathRenderer _partsPolygon = new(EncodedStringTable.LookupString(-2032455587));

    public GcodeFileDisplay() : base(LocalizedStrings.ResourceText034())
    {
        
    }
    
    public GcodeFileDisplay(string path) : base(path)
    {
        // Only this constructor creates the dictionary; the parameterless one leaves it null, so
        // SetLayers must run before GetLayers or BuildVertices.
        SetLayers(new Dictionary<float, List<ArrowSegment>>());
        SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
        SetAlignment(DisplayLayer.Overlay);
    }

    public Dictionary<float, List<ArrowSegment>> GetLayers()
    {
        return _parts;
    }

    public void SetLayers(Dictionary<float, List<ArrowSegment>> value)
    {
        _parts = value;
    }

    public override short PropertyCount => 0;

    public override void Serialize(SettingsWriter c)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Serialize(c);
        }
        SerializationHelper.ApplyDepth(c, PropertyCount);
    }

    public override void Deserialize(IValueReader z)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Deserialize(z);
        }
        SerializationHelper.LoadDepth(z);
    }

    public override void ResetDisplay()
    {
        
    }

    public void BuildVertices()
    {
        var parts = GetLayers();
        var countSum = parts.Sum(x => x.Value.Count);
        // Each segment needs two vertices, each with a matching color entry, so both arrays hold
        // twice the total segment count: three lists of four segments give 24 entries.
        var points = new Vector33[countSum * 2];
        Vector33[] colorIndices = new Vector33[countSum * 2];
        
        // The layer thickness is divided by 1000, so 50 becomes 0.05, and every point is then
        // lowered by half of that, 0.025.
        var lt = SceneState.GetPrintProfile().LayerThickness / 1000.0f;

        var displacement = new Vector33(0, 0, -lt / 2);
        var i = 0;
        // One running index i keeps points and colors in the same order as the dictionary
        // enumerates its lists.
        foreach (var part in parts.Values)
        {
            foreach (var p in part)
            {
                colorIndices[i * 2] = DrawingHelpers.ToNormalizedRgb(p.Color);
                colorIndices[i * 2 + 1] = DrawingHelpers.ToNormalizedRgb(p.Color);
                points[i * 2] = p.Start + displacement;
                points[i * 2 + 1] = p.End + displacement;
                i++;
            }
        }

        _partsPolygon.SetVertexData(points, colorIndices);
    }

    public override void Draw()
    {
        if (!Selected)
        {
            return;
        }

        // While slicing is active, the existing vertex data is drawn with lighting placed at
        // _initialZ, then the placement is reset; nothing is rebuilt.
        if (SceneState.sliceActive)
        {
            ServiceRegistry.GetLighting().PlaceAt(Matrix42.Identity, _initialZ);
            _partsPolygon.DrawVertices();
            ServiceRegistry.GetLighting().PlaceAt(Matrix42.Identity);
            return;
        }

        // Vertices are built only while the renderer reports no main handle; otherwise the data
        // already set is drawn.
        if (!_partsPolygon.HasMainHandle())
        {
            BuildVertices();
        }
        _partsPolygon.DrawWithMaterial(Matrix42.Identity);
    }

    public override void RefreshRenderer()
    {
        base.RefreshRenderer();
        _partsPolygon.End();
    }
}
