/*
 * Holds four editable connector settings and writes and reads them through a value writer and
 * reader, after the base class's data when SerializationHelper.SkipBase is false. It supplies the
 * type name, icon, value type, key, category and summary text from resources. Draw renders a
 * preview polygon with three labelled connectors on a Skia canvas, and its shape depends only on
 * Hollow and the canvas size.
 */
using SkiaSharp;

namespace FCore.objects;
using System;
using FCore.objects;
using FCore.io;
using FCore.pelleria;

[Serializable]
[CriticalFeature(FTypes.FSupportBaseConnectorSettings)]
public sealed class FSupportBaseConnectorSettings : FAttachedObjectSettings, IModelProvider
{
    #region Settings
        
    [FRange(Min = .1f, Max = 10f, Delta = .1f, Editable = true,Name = "BaseplateThickness")]
    public float Height = 1;
        
    [FRange(Min = .1f, Max = 10f, Delta = .1f, Editable = true,Name = "OverhangBaseplate")]
    public float Offset = 0.5f;

    [FRange(Min = .1f, Max = 10f, Delta = .1f, Editable = true,Name = "HollowedOnTop")]
    public bool Hollow = true;
    
    [FRange(Min = .1f, Max = 50f, Delta = .1f, Editable = true,Name = "Width", NameVisible = true)]
    public float Width = 5f;

    #endregion

    /// <summary>
    /// Written as the property count before the values, so it must equal the number of values
    /// LoadModel assigns, which is four.
    /// </summary>
    public short PropertyCount => 4;

    public FSupportBaseConnectorSettings()
    {
        
    }
    /// <summary>
    /// Only the base call depends on SkipBase; the property count and the four values are written
    /// every time. ReadModel must read them back in this same order.
    /// </summary>
    public void LoadModel(IValueSetter writer)
    {
        if (!SerializationHelper.SkipBase)
            base.LoadModel(writer);
            SerializationHelper.WritePropertyCount(writer, PropertyCount);
            
            writer.Assign(Height);
            writer.Assign(Offset);
            writer.Assign(Hollow);
        writer.Assign(Width);
    }

    /// <summary>
    /// Reads the values in the order LoadModel writes them (Height, Offset, Hollow, Width);
    /// changing either order alone would put values into the wrong fields.
    /// </summary>
    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase)
            base.ReadModel(reader);
            SerializationHelper.ReadPropertyCount(reader);
            
           Height =  reader.ReadFloat();
           Offset = reader.ReadFloat();
           Hollow = reader.ReadBool();
        Width = reader.ReadFloat();
    }

    /// <summary>
    /// The four settings declared here are value types, so the clone's copies can change without
    /// affecting this instance.
    /// </summary>
    public override FAttachedObjectSettings Clone()
    {
        var c = (FSupportBaseConnectorSettings)this.MemberwiseClone();
        return c;
    }

    public override string GetTypeName()
    {
        return ResourceStrings2.GetTypeNameText();
    }

    public override SKBitmap GetIcon()
    {
        return TypeHelper.GetIcon(typeof(ConnectorType), null);
    }

    public override Type GetValueType()
    {
        return typeof(ConnectorType);
    }

    public override string GetKey()
    {
        return ResourceStrings.GetString(1582503020);
    }

    public override string GetCategory()
    {
        return ResourceStrings.GetString(1582503020);
    }

    public override string GetSummary()
    {
        var c = this;
        // Joins the formatted Height with two resource strings, so Offset, Width and Hollow's
        // value do not change the summary.
        return ArrayUtil2.FormatValue(c.Height) + ResourceStrings.GetString(1582503020) + ResourceStrings2.GetHollowText();
    }

    /// <summary>
    /// Neither Width nor Offset is used here: the preview uses a fixed step width of 60 and a
    /// height of 100, placed relative to the canvas size.
    /// </summary>
    public override void Draw(int w, int h, SKCanvas c, string V = "")
    {
        float width = 6 / 1f * 10f;
        float offset = 10 / 1f * 10f;
        
        // For w=300 and h=240, i=100 and half=160, giving p1 (0,160), p2 (0,110), p3 (100,110), p4
        // (130,60), p5 (190,60) and p6 (160,160).
        int i = w / 3;
        int half = 8 * h/ 12;
        
        SKPoint p1 = new SKPoint(0, half);
        SKPoint p2 = new SKPoint(0, half - offset / 2);
        SKPoint p3 = new SKPoint(i, half  - offset / 2);
        SKPoint p4 = new SKPoint(i + width / 2, half - offset);
        SKPoint p5 = new SKPoint(i + width * 3 / 2, half - offset);
        SKPoint p6 = new SKPoint(i + width, half );


        // When not hollow, the left step is raised to the top height (Y=60 in the example), so the
        // recess on top is not drawn.
        if (!Hollow)
        {
            p2.Y = half - offset;
            p3.Y = half - offset;
        }
        
        
        SKPoint[] points2 = { p1, p2, p3, p4, p5, p6 };

        BitmapHelpers.FillPolygonGradient(c, points2, true, false, false);

        // A vertical connector near the right edge, drawn from the top height down to the base
        // line.
        BitmapHelpers.DrawLabeledConnector(GetLabelColor(ResourceStrings.GetString(1582538742), V), c,new SKPoint(w - 120, p5.Y), new SKPoint(w - 120, p1.Y), null);

        // Both lower connectors sit 20 pixels below the base line and start at p6.
        BitmapHelpers.DrawLabeledConnector(GetLabelColor(ResourceStrings.GetString(1582436147), V), c,new SKPoint(p6.X, p6.Y + 20), new SKPoint(p5.X, p6.Y + 20), null);
        
        BitmapHelpers.DrawLabeledConnector(GetLabelColor(ResourceStrings.GetString(1582454352), V), c,new SKPoint(p6.X, p6.Y + 20), new SKPoint(p1.X - 100, p1.Y + 20), null);

    }
}
