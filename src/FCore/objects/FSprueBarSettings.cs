/*
 * Holds the six sizes of a bar sprue, writes and reads them as a fixed sequence of floats, clones
 * itself, and paints a fixed schematic of the shape with dimension markers. Serialize and
 * Deserialize go through the fields in the same order, so the stream layout is just that order.
 * The base part is included only when SettingsSerializationHelper.OPTIMIZE_SIZE is false, and both
 * methods test the same flag. DrawOverlay reads none of the fields: every size it draws is a fixed
 * pixel constant, so the picture does not change with the values.
 */
using System;
using System.Collections.Generic;
using FCore.io;
using FCore.pelleria;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSprueBarSettings)]
    public sealed class FSprueBarSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// Each field below allows 0.1 to 50 in steps of 0.1; DistanceJunction and Length are the
        /// two marked Editable = false.
        /// </summary>
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheObject")]
        public float DiameterObject = 0.8f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterBarSprue")]
        public float DiameterJunction = 3f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "AverageDistanceOffBarSprue")]
        public float DistanceJunction = 6f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterOfTheReservoir")]
        public float DiameterMiddle = 5f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheEnd")]
        public float DiameterEnd = 4f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "LengthOfTheReservoir")]
        public float Length = 12f;

        public FSprueBarSettings()
        {
        }

        /// <summary>
        /// Equals the number of floats Serialize writes after ApplyDepth.
        /// </summary>
        public short PropertyCount => 6;

        public void Serialize(ObjectWriter p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Serialize(p);

            SettingsSerializationHelper.ApplyDepth(p, PropertyCount);
            p.Write(DiameterObject);
            p.Write(DiameterJunction);
            p.Write(DistanceJunction);
            p.Write(DiameterMiddle);
            p.Write(DiameterEnd);
            p.Write(Length);
        }

        /// <summary>
        /// Reads the floats back in exactly the order Serialize wrote them; since every value is a
        /// bare float, swapping two lines would put one size into another field without any error.
        /// </summary>
        public void Deserialize(ObjectReader p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Deserialize(p);

            SettingsSerializationHelper.LoadDepth(p);
            DiameterObject = p.ReadFloat();
            DiameterJunction = p.ReadFloat();
            DistanceJunction = p.ReadFloat();
            DiameterMiddle = p.ReadFloat();
            DiameterEnd = p.ReadFloat();
            Length = p.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // MemberwiseClone copies every field, and the ones declared here are all floats, so
            // the clone's sizes change independently of this instance.
            var clone = (FSprueBarSettings)MemberwiseClone();
            return clone;
        }

        /// <summary>
        /// Places points on the vertical centre line at 1/12, 1/4, 5/12 and 11/12 of the height
        /// using integer division; for 600 by 1200 they are (300,100), (300,300), (300,500) and
        /// (300,1100), and arrowPoint falls halfway between the last two at (300,800).
        /// </summary>
        public override void DrawOverlay(int width, int height, SKCanvas canvas, string name = "")
        {
            var h1 = 20f;
            var h3 = (float)50;
            var h4 = (float)60;
            var b1 = (float)40;

            SKPoint spruePoint = new SKPoint(width / 2, height / 12);
            SKPoint middlePoint = new SKPoint(width / 2, height / 4);
            SKPoint middle2Point = new SKPoint(width / 2, 5 * height / 12);
            SKPoint divider = new SKPoint(width / 2, 11 * height / 12);

            SKPoint arrowPoint = new SKPoint(
                (divider.X + middle2Point.X) / 2,
                (divider.Y + middle2Point.Y) / 2);

            // A strip from the left edge to width/12, running down to 11/12 of the height, where
            // the three side arrows start.
            SKPoint[] points = new SKPoint[]
            {
            new SKPoint(0, 0),
            new SKPoint(width/12, 0),
            new SKPoint(width/12, 11 * height / 12),
            new SKPoint(0, 11 * height / 12)
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, points, false, false, false);

            // Pairs positions from 0 to 1 along the axis with half of b1, h4 and h3, so the
            // profile starts at b1, the size of the dot at middle2Point, widens to h4 between 0.3
            // and 0.7, and ends at h3, the size of the dot at divider.
            List<CurvePoint> curve = new List<CurvePoint>();
            curve.Add(new CurvePoint(0, b1 / 2));
            curve.Add(new CurvePoint(0.1f, b1 / 2));
            curve.Add(new CurvePoint(0.3f, h4 / 2));
            curve.Add(new CurvePoint(0.7f, h4 / 2));
            curve.Add(new CurvePoint(0.9f, h3 / 2));
            curve.Add(new CurvePoint(1.0f, h3 / 2));

            // The three side arrows run from the strip edge to the centre points and narrow from
            // h1 to b1; the two arrows after them join the centre points at a constant width b1.
            DrawingHelpers.DrawArrow(canvas,
                new SKPoint(width / 12, spruePoint.Y),
                spruePoint, h1, b1);

            DrawingHelpers.DrawArrow(canvas,
                new SKPoint(width / 12, middlePoint.Y),
                middlePoint, h1, b1);

            DrawingHelpers.DrawArrow(canvas,
                new SKPoint(width / 12, middle2Point.Y),
                middle2Point, h1, b1);

            DrawingHelpers.DrawArrow(canvas,
                spruePoint, middlePoint, b1, b1);

            DrawingHelpers.DrawArrow(canvas,
                middlePoint, middle2Point, b1, b1);

            DrawingHelpers.DrawAlongAxis(canvas,
                middle2Point, divider, curve);

            // Dots are drawn after the arrows so they paint over the arrow ends, each sized to the
            // width it covers.
            DrawingHelpers.DrawNodeDot(canvas,
                new SKPoint(width / 12, spruePoint.Y), h1);

            DrawingHelpers.DrawNodeDot(canvas,
                new SKPoint(width / 12, middlePoint.Y), h1);

            DrawingHelpers.DrawNodeDot(canvas,
                new SKPoint(width / 12, middle2Point.Y), h1);

            DrawingHelpers.DrawNodeDot(canvas,
                spruePoint, b1);
            DrawingHelpers.DrawNodeDot(canvas,
                middlePoint, b1);
            DrawingHelpers.DrawNodeDot(canvas,
                middle2Point, b1);

            DrawingHelpers.DrawNodeDot(canvas,
                divider, h3);

            // Each horizontal marker is centred on a point and spans the width drawn there;
            // (int)h1 / 2 casts before dividing, which gives 10 for h1 = 20.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604399), name), canvas,
                new SKPoint(width / 12 - (int)h1 / 2, spruePoint.Y),
                new SKPoint(width / 12 + (int)h1 / 2, spruePoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604290), name), canvas,
                new SKPoint(middlePoint.X - (int)b1 / 2, middlePoint.Y),
                new SKPoint(middlePoint.X + (int)b1 / 2, middlePoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), name), canvas,
                new SKPoint(arrowPoint.X - (int)h4 / 2, arrowPoint.Y),
                new SKPoint(arrowPoint.X + (int)h4 / 2, arrowPoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604334), name), canvas,
                new SKPoint(divider.X - (int)h3 / 2, divider.Y),
                new SKPoint(divider.X + (int)h3 / 2, divider.Y),
                null);
            // This marker spans the side arrow from the strip edge to middle2Point; the next one
            // stands vertically at width/6 and runs from middle2Point down to divider.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604228), name), canvas,
                new SKPoint(width / 12, middle2Point.Y), middle2Point,
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604277), name), canvas,
                new SKPoint(width / 6, middle2Point.Y), new SKPoint(width / 6, divider.Y),
                null);


        }

        /// <summary>
        /// GetIcon and GetIconType both use ArrowDrawer, so the two stay in agreement.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(ArrowDrawer), null);
        }

        public override Type GetIconType()
        {
            return typeof(ArrowDrawer);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1603();
        }
    }
}
