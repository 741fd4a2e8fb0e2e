/*
 * Holds two sprue diameters, writes and reads them as two floats in a fixed order, clones itself,
 * and paints a fixed schematic. The base part goes into the stream only when
 * SettingsSerializationHelper.OPTIMIZE_SIZE is false, and Deserialize checks the same flag, which
 * keeps both sides aligned. DrawOverlay uses none of the fields; its widths are the constants h1
 * and h2.
 */
using System;
using FCore.io;
using FCore.pelleria;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSprueLongSettings)]
    public sealed class FSprueLongSettings : FAttachedObjectSettings, IPersistentSettings
    {
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheObject")]
        public float DiameterObject = 1f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterInTheMiddle")]
        public float DiameterMiddle = 3f;

        public FSprueLongSettings()
        {
        }

        /// <summary>
        /// Matches the two floats written after ApplyDepth.
        /// </summary>
        public short PropertyCount => 2;
        
        public void Serialize(ObjectWriter p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Serialize(p);

            SettingsSerializationHelper.ApplyDepth(p, PropertyCount);
            p.Write(DiameterObject);
            p.Write(DiameterMiddle);
        }

        /// <summary>
        /// Reads in the same order Serialize writes: DiameterObject first, then DiameterMiddle.
        /// </summary>
        public void Deserialize(ObjectReader p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Deserialize(p);

            SettingsSerializationHelper.LoadDepth(p);
            DiameterObject = p.ReadFloat();
            DiameterMiddle = p.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // Both declared fields are floats, so the clone's values are its own.
            var clone = (FSprueLongSettings)MemberwiseClone();
            return clone;
        }

        /// <summary>
        /// Five points sit on the centre line at 1/12, 1/4, 1/2, 3/4 and 11/12 of the height; for
        /// 400 by 1200 that gives x 200 with y 100, 300, 600, 900 and 1100.
        /// </summary>
        public override void DrawOverlay(int width, int height, SKCanvas canvas, string name = "")
        {
            var h1 = 30f;
            var h2 = (float)40;

            SKPoint spruePoint = new SKPoint(width / 2, height / 12);
            SKPoint middlePoint = new SKPoint(width / 2, height / 4);
            SKPoint middlePoint2 = new SKPoint(width / 2, height / 2);
            SKPoint middlePoint3 = new SKPoint(width / 2, 3 * height / 4);
            SKPoint divider = new SKPoint(width / 2, 11 * height / 12);
            
            // Two full-width bands, one above spruePoint and one below divider, frame the two ends
            // of the chain.
            SKPoint[] points = new SKPoint[]
            {
            new SKPoint(0, 0),
            new SKPoint(width, 0),
            new SKPoint(width, height/12),
            new SKPoint(0, height/12)
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, points, false, false, false);

            SKPoint[] points2 = new SKPoint[]
            {
            new SKPoint(0, 11 * height / 12),
            new SKPoint(width, 11 * height / 12),
            new SKPoint(width, height),
            new SKPoint(0, height)
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, points2, false, false, false);

            // The four arrows form one chain: the first widens from h1 to h2, the middle two keep
            // h2, and the last narrows back to h1, so each dot below matches the arrow ends it
            // sits on.
            DrawingHelpers.DrawArrow(canvas, 
                spruePoint, middlePoint, h1, h2);
            DrawingHelpers.DrawArrow(canvas, 
                middlePoint, middlePoint2, h2, h2);
            DrawingHelpers.DrawArrow(canvas, 
                middlePoint2, middlePoint3, h2, h2);
            DrawingHelpers.DrawArrow(canvas, 
                middlePoint3, divider, h2, h1);

            DrawingHelpers.DrawNodeDot(canvas, 
                spruePoint, h1);
            DrawingHelpers.DrawNodeDot(canvas, 
                middlePoint, h2);
            DrawingHelpers.DrawNodeDot(canvas, 
                middlePoint2, h2);
            DrawingHelpers.DrawNodeDot(canvas, 
                middlePoint3, h2);
            DrawingHelpers.DrawNodeDot(canvas, 
                divider, h1);

            // There are only two markers: the h1 width at spruePoint and the h2 width at
            // middlePoint2; (int)h1 / 2 is 15 for h1 = 30.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604399), name), canvas,
                new SKPoint(spruePoint.X - (int)h1 / 2, spruePoint.Y),
                new SKPoint(spruePoint.X + (int)h1 / 2, spruePoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), name), canvas,
                new SKPoint(middlePoint2.X - (int)h2 / 2, middlePoint2.Y),
                new SKPoint(middlePoint2.X + (int)h2 / 2, middlePoint2.Y),
                null);
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(CornerSupportShape), null);
        }
        
        public override Type GetIconType()
        {
            return typeof(CornerSupportShape);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1643();
        }
    }
}
