/*
 * Stores six float dimensions of a multi-branch sprue, writes them to and reads them from a value
 * stream, and draws a labeled schematic of its shape. LoadModel writes the base data (unless
 * SerializationHelper.SkipBaseCall is set), then a property header, then the six floats. ReadModel
 * must consume them in exactly that order, so adding or reordering a field means changing both
 * methods and PropertyCount together. DrawOverlay lays out two grips that meet at a junction, a
 * shaft down to the object, and measure connectors with localized labels.
 */
using System;
using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

namespace FCore.objects
{
    [Serializable]
    [CriticalFeature(FCore.io.FTypes.FSprueMultiSettings)]
    public sealed class FSprueMultiSettings : FAttachedObjectSettings, IModelProvider
    {
        /// <summary>
        /// Every dimension allows 0.1 to 50 in steps of 0.1.
        /// </summary>
        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheObject")]
        public float DiameterObject = 0.8f;

        /// <summary>
        /// Marked Editable = false, unlike the diameters; Length below is the same.
        /// </summary>
        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "DistanceOfTheJoint")]
        public float DistanceJunction = 6f;

        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheJoint")]
        public float DiameterJunction = 3f;

        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterInTheMiddle")]
        public float DiameterMiddle = 5;

        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheEnd")]
        public float DiameterEnd = 4f;

        [FRange(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "LengthOfTheReservoir")]
        public float Length = 12f;
        /// <summary>
        /// Written as the header before the values, so it must match the six Assign calls in
        /// LoadModel.
        /// </summary>
        public short PropertyCount => 6;

        public FSprueMultiSettings() : base()
        {
        }

        /// <summary>
        /// Pack object to the provided output byte stream
        /// </summary>
        /// <param name="bwr"></param>
        public new void LoadModel(IValueSetter bwr)
        {
            // SkipBaseCall is checked the same way in ReadModel, so base data is written and read
            // together or not at all.
            if (!SerializationHelper.SkipBaseCall)
            {
                base.LoadModel(bwr);
            }
            SerializationHelper.WriteProperties(bwr, PropertyCount);

            // DiameterObject
            bwr.Assign(DiameterObject);
            //DistanceJunction
            bwr.Assign(DistanceJunction);
            //DiameterJunction
            bwr.Assign(DiameterJunction);
            // DiameterMiddle
            bwr.Assign(DiameterMiddle);
            // DiameterEnd
            bwr.Assign(DiameterEnd);
            //Length
            bwr.Assign(Length);
        }

        /// <summary>
        /// Unpacks object from the given stream
        /// </summary>
        /// <param name="reader"></param>
        public new void ReadModel(IValueReader reader)
        {
            if (!SerializationHelper.SkipBaseCall)
            {
                base.ReadModel(reader);
            }
            // Consumes the header written by WriteProperties so that the next read lands on
            // DiameterObject.
            SerializationHelper.ReadProperties(reader);

            // DiameterObject
            DiameterObject = reader.ReadSingle();

            //DistanceJunction
            DistanceJunction = reader.ReadSingle();

            //DiameterJunction
            DiameterJunction = reader.ReadSingle();

            // DiameterMiddle
            DiameterMiddle = reader.ReadSingle();

            // DiameterEnd
            DiameterEnd = reader.ReadSingle();

            //Length
            Length = reader.ReadSingle();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // MemberwiseClone gives a shallow copy. The float fields here become independent, but
            // any reference fields inherited from the base are shared with the original.
            return (FSprueMultiSettings)MemberwiseClone();
        }

        public override void DrawOverlay(int w, int h, SKCanvas canvas, string reservoirText = "")
        {
            // Drawing sizes are fixed pixel values and do not scale with the stored dimensions: rd
            // sizes the grip ends, x2 the junction, x the middle of the shaft and rd_top the end
            // at the object.
            float rd = 20f, rd_top = 40, x = 60, x2 = 40f;
            // h is an int, so this is integer division. For w=400 and h=600: gripH=120,
            // leftP=(100,50), rightP=(300,50), cTop=(200,220), bottomAtObject=(200,450),
            // middle=(200,335).
            var gripH/*height of the grip*/ = h / 5;
            SKPoint leftP = new(w / 4, h / 12);
            SKPoint rightP = new(w * 3 / 4, h / 12);
            SKPoint cTop = new(w / 2, h / 6 + (int)gripH);
            SKPoint bottomAtObject = new(w / 2, h * 3 / 4);
            var middle = new SKPoint((bottomAtObject.X + cTop.X) / 2f, (bottomAtObject.Y + cTop.Y) / 2f);
            // draw top
            SKPoint[] p = { new SKPoint(0, 0), new SKPoint(w, 0), new SKPoint(w, h / 12), new SKPoint(0, h / 12), };
            // Fills a band across the full width from y=0 to h/12, the level where the grips
            // start.
            BitmapHelpers.FillPolygonGradient(canvas, p, false, false, false);

            //the Left and Right grips
            var topCoords = new List<Vector2>();
            // Each entry pairs a fraction along the shaft from cTop to bottomAtObject with a
            // half-width. The profile goes 20 at the top, 30 from 0.3 to 0.7, then 20 at the
            // object.
            topCoords.Add(new Vector2(0, (float)x2 / 2));
            topCoords.Add(new Vector2(0.1f, (float)x2 / 2));

            topCoords.Add(new Vector2(0.3f, x / 2));
            topCoords.Add(new Vector2(0.7f, x / 2));
            topCoords.Add(new Vector2(0.9f, (float)rd_top / 2));
            topCoords.Add(new Vector2(1f, (float)rd_top / 2));

            // Each grip runs from its upper anchor down to the junction, with rd and x2 as its
            // widths.
            BitmapHelpers.DrawLineBar(canvas, leftP, cTop, rd, x2);
            BitmapHelpers.DrawLineBar(canvas, rightP, cTop, rd, x2);
            //draw center
            BitmapHelpers.DrawRotatedPolyline(canvas, cTop, bottomAtObject, topCoords);

            //draw a measure
            BitmapHelpers.DrawNodeDot(canvas, leftP, rd);
            BitmapHelpers.DrawNodeDot(canvas, rightP, rd);
            BitmapHelpers.DrawNodeDot(canvas, cTop, x2);
            BitmapHelpers.DrawNodeDot(canvas, bottomAtObject, (float)rd_top);


            //draw the measure text
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397061), reservoirText), canvas, new SKPoint(rightP.X - (int)rd / 2, leftP.Y),
                           new SKPoint(rightP.X + (int)rd / 2, leftP.Y), null);
            // Each horizontal connector spans the width drawn at its point, centered there. Its
            // label comes from a resource string formatted with reservoirText.
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397104), reservoirText), canvas, new SKPoint(cTop.X - (int)x2 / 2, cTop.Y),
                           new SKPoint(cTop.X + (int)x2 / 2, cTop.Y), null);
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397273), reservoirText), canvas, new SKPoint(middle.X - (int)x / 2, middle.Y),
                           new SKPoint(middle.X + (int)x / 2, middle.Y), null);
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397252), reservoirText), canvas, new SKPoint(bottomAtObject.X - (int)rd_top / 2, bottomAtObject.Y), new SKPoint(bottomAtObject.X + (int)rd_top / 2, bottomAtObject.Y), null);

            // Vertical connectors at x = w/12: this one spans the grip height from the top band to
            // the junction, and the next one spans the shaft from the junction to the object.
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397302), reservoirText), canvas, new SKPoint(w / 12, leftP.Y),
                           new SKPoint(w / 12, cTop.Y), null);
            BitmapHelpers.DrawLabeledConnector(FormatString(ResourceStrings.GetString(1582397215), reservoirText), canvas, new SKPoint(w / 12, cTop.Y),
                           new SKPoint(w / 12, bottomAtObject.Y), null);



        }

        public override SKBitmap GetIcon()
        {
            // The icon is the assembly image for SprueResource, the same type that GetIconType
            // reports.
            return (TypeHelper.AssemblyImage(typeof(SprueResource), null));
        }

        public override Type GetIconType()
        {
            return typeof(SprueResource);
        }

        public override string GetTitle()
        {
            return ResourceStrings2.Multisprue();
        }
    }
}
