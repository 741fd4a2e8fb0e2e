/*
 * Holds three sprue diameters (at the object, in the middle, and at the base-plate joint), writes
 * and reads them as a fixed sequence, clones itself, and draws a schematic star overlay. Serialize
 * and Deserialize must mirror each other: the base data comes first, but only when UseProtoV2 is
 * false, then a depth marker, then the three floats in the same order. DrawOverlay does not use
 * the field values; it draws fixed pixel sizes within the given canvas size.
 */
using System;
using System.Collections.Generic;
using FCore.pelleria;
using FCore.io;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Star sprue configuration
    /// </summary>
    [Serializable]
    [ObjectType(FTypes.FSprueStarInternalSettings)]
    public sealed class FSprueStarInternalSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// Diameter of the sprue at the object location.
        /// </summary>
        [FRange(Min = 0.1f, Max = 50.0f, Delta = 0.1f, Editable = true, Name = "DiameterAtTheObject")]
        public float DiameterObject = 1.0f;

        /// <summary>
        /// Diameter of the sprue in the middle section.
        /// </summary>
        [FRange(Min = 0.1f, Max = 50.0f, Delta = 0.1f, Editable = true, Name = "DiameterInTheMiddle")]
        public float DiameterMiddle = 3.0f;

        /// <summary>
        /// Diameter of the sprue at the joint with the base plate.
        /// </summary>
        [FRange(Min = 0.1f, Max = 50.0f, Delta = 0.1f, Editable = true, Name = "DiameterAtTheJoint")]
        public float DiameterJoint = 2.5f;

        public short PropertyCount
        {
            // This must stay equal to the number of floats written below; a new field needs this
            // count and both Serialize and Deserialize updated together.
            get { return 3; }
        }

        public void Serialize(ObjectWriter writer)
        {
            // The flag must have the same value when reading, or Deserialize would consume base
            // data that was never written, or skip data that was.
            if (!SettingsSerializationHelper.UseProtoV2)
                base.Serialize(writer);
            SettingsSerializationHelper.ApplyDepth(writer, PropertyCount);
            // The order here must match the reads in Deserialize, since the values are stored
            // without names.
            writer.Write(DiameterObject);
            writer.Write(DiameterMiddle);
            writer.Write(DiameterJoint);
        }

        public void Deserialize(ObjectReader reader)
        {
            if (!SettingsSerializationHelper.UseProtoV2)
                base.Deserialize(reader);
            SettingsSerializationHelper.LoadDepth(reader);
            DiameterObject = reader.ReadFloat();
            DiameterMiddle = reader.ReadFloat();
            DiameterJoint = reader.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // MemberwiseClone copies the three float fields by value, so editing the copy's
            // diameters leaves this instance unchanged.
            FSprueStarInternalSettings result = (FSprueStarInternalSettings)MemberwiseClone();
            return result;
        }

        public override void DrawOverlay(int width, int height, SKCanvas canvas, String prefix = "")
        {
            // These are fixed pixel half-widths for the sketch, not the editable diameters.
            float r_angle = 30; // radius of the connection to base plate
            float middle_width = 60;
            float width_object = 40; // radius of small sprue at object
            // Integer division places the points, e.g. width 300, height 240 gives p1 (150,20), p2
            // (150,120), p3 (150,60), p4 (60,220) and p5 (240,220).
            SKPoint p1 = new SKPoint(width / 2, height / 12);
            SKPoint p2 = new SKPoint(width / 2, height / 2);
            SKPoint p3 = new SKPoint(width / 2, height / 4);
            SKPoint p4 = new SKPoint(width/5, 11 * height/12);
            SKPoint p5 = new SKPoint(4*width / 5, 11 * height / 12);

            // base plate
            SKPoint[][] plate = new SKPoint[][]
            {
                new SKPoint[] { new SKPoint(0, 0), new SKPoint(width, 0), new SKPoint(width, height/12), new SKPoint(0, height/12) },
                new SKPoint[] { new SKPoint(0, 11*height / 12), new SKPoint(width, 11*height / 12), new SKPoint(width, height), new SKPoint(0, height) },
            };

            // The two rectangles are strips of height/12 along the top and bottom edges, so p1, p4
            // and p5 sit on their inner edges.
            foreach (var ring in plate)
            {
                DrawingHelpers.DrawNodeBackdrop(canvas, ring, false, false, false);
            }

            // Each point pairs a position from 0 to 1 along an arm with a half-width, e.g. 15 near
            // the plate, 30 between 0.3 and 0.7, and 20 over the last tenth.
            List<ThicknessPoint> profile = new List<ThicknessPoint>();
            profile.Add(new ThicknessPoint(0, r_angle / 2));
            profile.Add(new ThicknessPoint(0.1f, r_angle / 2));
            profile.Add(new ThicknessPoint(0.3f, middle_width / 2));
            profile.Add(new ThicknessPoint(0.7f, middle_width / 2));
            profile.Add(new ThicknessPoint(0.9f, width_object / 2));
            profile.Add(new ThicknessPoint(1.0f, width_object / 2));

            // Every arm runs from a plate point to the centre p2, so the narrow object end of all
            // three arms meets at the centre.
            DrawingHelpers.DrawAlongAxis(canvas, p1, p2, profile);
            DrawingHelpers.DrawAlongAxis(canvas, p4, p2, profile);
            DrawingHelpers.DrawAlongAxis(canvas, p5, p2, profile);

            DrawingHelpers.DrawNodeDot(canvas, p1, r_angle);
            DrawingHelpers.DrawNodeDot(canvas, p4, r_angle);
            DrawingHelpers.DrawNodeDot(canvas, p5, r_angle);
            DrawingHelpers.DrawNodeDot(canvas, p2, width_object);

            // The cast applies before halving, so (int)30/2 gives 15 and the line spans 135 to 165
            // in the example above; the lines measure the joint at p1, the middle at p3 and the
            // object end at p2.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604399), prefix), canvas, new SKPoint(p1.X - (int)r_angle / 2, p1.Y), new SKPoint(p1.X + (int)r_angle / 2, p1.Y), (string)null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), prefix), canvas, new SKPoint(p3.X - (int)middle_width / 2, p3.Y), new SKPoint(p3.X + (int)middle_width / 2, p3.Y), (string)null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604668), prefix), canvas, new SKPoint(p2.X - (int)width_object / 2, p2.Y), new SKPoint(p2.X + (int)width_object / 2, p2.Y), (string)null);
        }

        public override SKBitmap GetIcon()
        {
            // The icon type is the same one GetIconType returns.
            return IconCache.GetIcon(typeof(CornerTrianglesDrawing), null);
        }

        public override Type GetIconType()
        {
            return typeof(CornerTrianglesDrawing);
        }

        public override String GetTitle()
        {
            return LocalizedStrings.LocalizedText1633();
        }
    }
}
