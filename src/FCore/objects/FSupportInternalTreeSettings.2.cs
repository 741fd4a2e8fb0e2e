/*
 * Holds the editable dimensions of a Y-shaped support: tip, tip-beam and foot-beam diameters, a
 * contact depth, joint and bottom diameters, and a cross-section type, each tagged with FRange
 * metadata for the editor. LoadModel writes these seven values after a header carrying
 * PropertyCount, and ReadModel reads them back in the same order. Base-class data is written and
 * read first only when SerializationHelper.JsonSave is false. Clone returns a shallow copy, and
 * the remaining overrides supply display text, an icon and a schematic preview drawn with
 * SkiaSharp.
 */
using FCore.pelleria;
using SkiaSharp;
using System;

namespace FCore.objects;

[Serializable]
[CriticalFeature(io.FTypes.FSupportInternalTreeSettings)]
public sealed class FSupportInternalTreeSettings : FAttachedObjectSettings, IModelProvider
{

    #region Fields

    /// <summary>
    /// Allowed range is -5 to 5. This field has no initializer, so a new instance starts at 0,
    /// unlike the diameters, which start at 0.6 or 0.3.
    /// </summary>
    [FRange(Min = -5, Max = 5, Delta = .1f, Editable = false, Name = nameof(TipContactDepth), NameVisible = true)]
    public float TipContactDepth;


    /// <summary>
    /// The field has no initializer, so it starts at the enum's zero value. It is stored as an int
    /// and cast back when read.
    /// </summary>
    [FRange(Min = 0.1f, Max = 10, Delta = .1f, Editable = false, Name = "CrossSectionType")]
    public FSupportGeometryType Type;

    [FRange(Min = 0.1f, Max = 10, Delta = .25f, Editable = true, Name = "TipDiameter", NameVisible = true)]
    public float DiameterTop = 0.6f;

    [FRange(Min = 0.1f, Max = 5, Delta = .1f, Editable = true, Name = nameof(TipBeamDiameter), NameVisible = true)]
    public float TipBeamDiameter = 0.3f;

    [FRange(Min = 0.1f, Max = 5, Delta = .1f, Editable = true, Name = nameof(TipFootBeamDiameter), NameVisible = true)]
    public float TipFootBeamDiameter = 0.3f;


    [FRange(Min = 0.1f, Max = 10, Delta = .25f, Editable = true, Name = "DiameterAtTheJoint")]
    public float DiameterMiddle = 0.6f;


    [FRange(Min = 0.1f, Max = 10, Delta = .25f, Editable = true, Name = "DiameterAtTheBottom")]
    public float DiameterBottom = 0.6f;

    #endregion Fields

    #region Constructor

    public FSupportInternalTreeSettings() { }

    #endregion Constructor

    #region Properties

    /// <summary>
    /// Must equal the number of Assign calls in LoadModel (seven), because WriteHeader records this
    /// count ahead of the values.
    /// </summary>
    public short PropertyCount => 7;

    #endregion Properties

    #region Methods

    /// <summary>
    /// The write order here is the exact order ReadModel expects. Reordering, adding or removing a
    /// value without changing both methods and PropertyCount would shift every later field on read.
    /// </summary>
    public void LoadModel(IValueSetter writer)
    {
        // In JSON mode the base-class state is skipped, so the header is the first thing this
        // method writes.
        if (!SerializationHelper.JsonSave)
            base.LoadModel(writer);

        SerializationHelper.WriteHeader(writer, PropertyCount);

        writer.Assign(DiameterTop);
        writer.Assign(TipBeamDiameter);
        writer.Assign(TipContactDepth);
        writer.Assign(TipFootBeamDiameter);
        writer.Assign(DiameterMiddle);
        writer.Assign(DiameterBottom);
        // The enum is written as its integer value, and ReadModel casts that integer straight back
        // to FSupportGeometryType.
        writer.Assign((int)Type);
    }

    public void ReadModel(IValueReader reader)
    {
        // This must mirror the JsonSave check in LoadModel; otherwise base-class bytes would be
        // read as this class's fields.
        if (!SerializationHelper.JsonSave)
            base.ReadModel(reader);

        // Consumes the header that WriteHeader produced before the first float is read.
        SerializationHelper.CheckHeader(reader);

        DiameterTop = reader.ReadFloat();
        TipBeamDiameter = reader.ReadFloat();
        TipContactDepth = reader.ReadFloat();
        TipFootBeamDiameter = reader.ReadFloat();
        DiameterMiddle = reader.ReadFloat();
        DiameterBottom = reader.ReadFloat();
        Type = (FSupportGeometryType)reader.ReadInt();

    }
    /// <summary>
    /// MemberwiseClone is enough for the fields declared here because they are all floats or an
    /// enum, so the copy does not share them with the original.
    /// </summary>
    public override FAttachedObjectSettings Clone()
    {
        var newSettings = (FSupportInternalTreeSettings)MemberwiseClone();

        return newSettings;
    }


    public override string GetDisplayName() => ResourceStrings2.SupportInternal();

    public override SKBitmap GetIcon() => TypeHelper.GetSKBitmap(typeof(IconResources), null);
    public override Type GetIconSourceType() => typeof(IconResources);

    /// <summary>
    /// Formats DiameterTop through ArrayUtil2.ToFString for display. GetDiameterMiddleText does the
    /// same for DiameterMiddle.
    /// </summary>
    public override string GetDiameterTopText()
    {
        var t = this;
        return ArrayUtil2.ToFString(t.DiameterTop);
    }

    public override string GetDiameterMiddleText()
    {
        var t = this;
        return ArrayUtil2.ToFString(t.DiameterMiddle);
    }

    public override float GetDiameterTop()
    {
        var t = this;
        return t.DiameterTop;
    }

    public override string GetHeightText() => ResourceStrings.GetString(1582503020);

    /// <summary>
    /// Lays out four nodes on a w by h canvas with integer division. For w = h = 240, the upper
    /// points are (60,20) and (180,20), the joint is (120,120) and the bottom point is (120,220).
    /// typeStr is appended to every label.
    /// </summary>
    public override void DrawPreview(int w, int h, SKCanvas canvas, string typeStr = "")
    {
        const float dv = 20;
        const float d = 20;
        const float dt = 20;

        SKPoint joint;

        var pL = new SKPoint(w / 4, h / 12);
        var pR = new SKPoint(3 * w / 4, h / 12);
        joint = new SKPoint(w / 2, h / 2);
        var bot = new SKPoint(w / 2, 11 * h / 12);

        // These eight points trace a bracket open to the right: a top band down to h/12, a left
        // band at x = w/12 and a bottom band from 11h/12 to h. The polygon is filled with a
        // gradient behind the support.
        var p = new[] {
            new SKPoint(0, 0), new SKPoint(w, 0), new SKPoint(w, h / 12), new SKPoint(w / 12,  h / 12), new SKPoint(w / 12, 11 * h / 12), new SKPoint(w, 11 * h / 12), new SKPoint(w, h), new SKPoint(0, h) };
        BitmapHelpers.FillPolygonGradient(canvas, p, false, false, false);

        // Bars run from the joint to both upper points and down to the bottom point. The dv, d and
        // dt arguments are all 20 here, and the upper bars get d + 1.
        BitmapHelpers.DrawLineBar(canvas, joint, pL, dv, d + 1);
        BitmapHelpers.DrawLineBar(canvas, joint, pR, dv, d + 1);
        BitmapHelpers.DrawLineBar(canvas, joint, bot, d, dt);

        BitmapHelpers.DrawNodeDot(canvas, (pL), dv);
        BitmapHelpers.DrawNodeDot(canvas, (pR), dv);
        BitmapHelpers.DrawNodeDot(canvas, (joint), d);
        BitmapHelpers.DrawNodeDot(canvas, (bot), dt);

        // Each connector spans a short segment beside a node. (int)dv / 2 is 10, so this one runs
        // horizontally from x = pL.X - 10 to pL.X + 10 at the height of pL.
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582396218) + typeStr,
                                                canvas,
                                                new SKPoint(pL.X - (int)dv / 2, pL.Y),
                                                new SKPoint(pL.X + (int)dv / 2, pL.Y),
                                                null);
        // Same width as the previous connector, but shifted 5 to the right and dt (20) below pL.
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582448931) + typeStr,
                                                canvas,
                                                new SKPoint(pL.X - (int)dv / 2 + 5, pL.Y + dt),
                                                new SKPoint(pL.X + (int)dv / 2 + 5, pL.Y + dt),
                                                null);
        // A vertical connector 20 units tall, placed dv to the right of pL. The next call repeats
        // the same label and shape at the bottom point.
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582449139) + typeStr,
                                                canvas,
                                                new SKPoint(pL.X + dv, pL.Y - (int)dv / 2),
                                                new SKPoint(pL.X + dv, pL.Y + (int)dv / 2),
                                                null);
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582449139) + typeStr,
                                                canvas,
                                                new SKPoint(bot.X + dv, bot.Y - (int)dv / 2),
                                                new SKPoint(bot.X + dv, bot.Y + (int)dv / 2),
                                                null);

        // Spans d (20) horizontally across the joint.
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582397273) + typeStr,
                                                canvas,
                                                new SKPoint(joint.X - (int)d / 2, joint.Y),
                                                new SKPoint(joint.X + (int)d / 2, joint.Y),
                                                null);

        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582396196) + typeStr,
                                                canvas,
                                                new SKPoint(bot.X - (int)dt / 2, bot.Y),
                                                new SKPoint(bot.X + (int)dt / 2, bot.Y),
                                                null);

        // Placed dt above the bottom point and widened by 5 on each side, so it spans 30 units.
        BitmapHelpers.DrawLabeledConnector(ResourceStrings.GetString(1582449243) + typeStr,
                                                canvas,
                                                new SKPoint(bot.X - (int)dv / 2 - 5, bot.Y - dt),
                                                new SKPoint(bot.X + (int)dv / 2 + 5, bot.Y - dt),
                                                null);
    }

    #endregion Methods
}
