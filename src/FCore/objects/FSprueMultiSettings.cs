/*
 * Holds six float settings for a sprue with several feeds. It writes and reads them in a fixed
 * order, clones itself and paints a fixed sketch on a Skia canvas. Serialize and Deserialize
 * mirror each other: base properties first unless SerializationHelper.SkipBaseProperties is set,
 * then the depth step with PropertyCount, then the six floats in declaration order. DrawOverlay
 * never reads the fields and uses constant pixel sizes, so the sketch looks the same whatever the
 * settings are; only its layout follows width and height.
 */
using System;
using System.Collections.Generic;
using FCore.DataStore;
using FCore.feditor;
using FCore.fmodellib;
using FCore.pelleria;
using FCore.pelleria.objloader;
using FCore.io;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [FileType(FTypes.FSprueMultiSettings)]
    public sealed class FSprueMultiSettings : FAttachedObjectSettings, ISerializableSettings
    {
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheObject")]
		public float DiameterObject = 0.8f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "DistanceOfTheJoint")]
		public float DistanceJunction = 6f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheJoint")]
		public float DiameterJunction = 3f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterInTheMiddle")]
		public float DiameterMiddle = 5f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheEnd")]
		public float DiameterEnd = 4f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "LengthOfTheReservoir")]
		public float Length = 12f;

        /// <summary>
        /// Must equal the number of floats Serialize writes, six here, because ApplyDepth receives
        /// it; a new field needs this count, Serialize and Deserialize changed together.
        /// </summary>
        public short PropertyCount => 6;

        /// <summary>
        /// The write order is the stored format: Deserialize reads the values back by position, so
        /// moving or adding a write without the matching read shifts every later value.
        /// </summary>
        public void Serialize(SettingsWriter writer)
        {
            if (!SerializationHelper.SkipBaseProperties)
            {
                base.Serialize(writer);
            }
            SerializationHelper.ApplyDepth(writer, PropertyCount);

            writer.WriteFloat(this.DiameterObject);
            writer.WriteFloat(this.DistanceJunction);
            writer.WriteFloat(this.DiameterJunction);
            writer.WriteFloat(this.DiameterMiddle);
            writer.WriteFloat(this.DiameterEnd);
            writer.WriteFloat(this.Length);
        }
        public void Deserialize(IValueReader reader)
        {
            if (!SerializationHelper.SkipBaseProperties)
            {
                base.Deserialize(reader);
            }
            // Paired with ApplyDepth in Serialize, after the base step and before the floats on
            // both sides, so writer and reader stay at the same position.
            SerializationHelper.LoadDepth(reader);
            this.DiameterObject = reader.ReadFloat();
            this.DistanceJunction = reader.ReadFloat();
            this.DiameterJunction = reader.ReadFloat();
            this.DiameterMiddle = reader.ReadFloat();
            this.DiameterEnd = reader.ReadFloat();
            this.Length = reader.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
           // MemberwiseClone makes a shallow copy; every field declared in this class is a float,
           // so the clone's copies of them change independently of this instance.
           FSprueMultiSettings settings = (FSprueMultiSettings)this.MemberwiseClone();                
            return settings;
        }

        public override void DrawOverlay(int width, int height, SKCanvas canvas, string footText = "")
        {
                // Constant pixel sizes: rtrn for the two feed dots, FromStartWithMax for the dot
                // and arrow ends at diameter2, FromStartWithBigger for the wide middle, Junction
                // for the lower end.
                float rtrn = 20;
                float FromStartWithMax = 40;
                float FromStartWithBigger = 60;
                float Junction = 40;

                              
                // width and height are ints, so each division truncates; at 120 by 120 the feeds
                // sit at (30,10) and (90,10), diameter2 at (60,44) from 20 + 24, diameter3 at
                // (60,90) and centerOfFinalLine at (60,67).
                SKPoint radius1 = new SKPoint(width / 4, height / 12);
                SKPoint radius2 = new SKPoint(3 * width / 4, height / 12);
                float heigt1 = height / 5;
                SKPoint diameter2 = new SKPoint(width / 2, height / 6 + (int)heigt1);
                SKPoint diameter3 = new SKPoint(width / 2, 3 * height / 4);
                SKPoint centerOfFinalLine = new SKPoint((diameter3.X + diameter2.X) / 2, (diameter3.Y + diameter2.Y) / 2);

                // This strip spans the top twelfth of the canvas, y 0 to height/12, the row the
                // two feed points lie on.
                SKPoint[] boundriesBottom = new SKPoint[]
	            {
		            new SKPoint(0,0),
		            new SKPoint(width, 0),
		            new SKPoint(width, height/12),
		            new SKPoint(0, height/12)
	            };

                DrawingHelpers.DrawNodeBackdrop(canvas, boundriesBottom, false, false, false);

                // Positions rise from 0 to 1 along the axis from diameter2 to diameter3; the
                // second values are half the pixel sizes, 20 at both ends and 30 between 0.3 and
                // 0.7.
                List<ProfilePoint> currentProfil = new List<ProfilePoint>();
                currentProfil.Add(new ProfilePoint(0, FromStartWithMax / 2));
                currentProfil.Add(new ProfilePoint(0.1f, FromStartWithMax / 2));
                currentProfil.Add(new ProfilePoint(0.3f, FromStartWithBigger / 2));
                currentProfil.Add(new ProfilePoint(0.7f, FromStartWithBigger / 2));
                currentProfil.Add(new ProfilePoint(0.9f, Junction / 2));
                currentProfil.Add(new ProfilePoint(1, Junction / 2));

                // Both arrows converge on diameter2 and are drawn before the dots, so the dots are
                // painted over the arrow ends.
                DrawingHelpers.DrawArrow(canvas, radius1, diameter2, rtrn, FromStartWithMax);
                DrawingHelpers.DrawArrow(canvas, radius2, diameter2, rtrn, FromStartWithMax);

                DrawingHelpers.DrawAlongAxis(canvas, diameter2, diameter3, currentProfil);
                DrawingHelpers.DrawNodeDot(canvas, radius1, rtrn);
                DrawingHelpers.DrawNodeDot(canvas, radius2, rtrn);
                DrawingHelpers.DrawNodeDot(canvas, diameter2, FromStartWithMax);
                DrawingHelpers.DrawNodeDot(canvas, diameter3, Junction);

                // The cast binds before the division, so (int)rtrn / 2 is integer 10; each
                // horizontal dimension line spans its full pixel size centred on its point, this
                // one using radius2.X with radius1.Y, which equals radius2.Y.
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("ZQKnqHgAwIVxvbYZkqOl", footText), canvas, new SKPoint(radius2.X - (int)rtrn / 2, radius1.Y), new SKPoint(radius2.X + (int)rtrn / 2, radius1.Y), null);
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("aqannqdlnCkSgRHpRLdy", footText), canvas, new SKPoint(diameter2.X - (int)FromStartWithMax / 2, diameter2.Y), new SKPoint(diameter2.X + (int)FromStartWithMax / 2, diameter2.Y), null);
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("BarYnGTVFWGECIoDwTAh", footText), canvas, new SKPoint(centerOfFinalLine.X - (int)FromStartWithBigger / 2, centerOfFinalLine.Y), new SKPoint(centerOfFinalLine.X + (int)FromStartWithBigger / 2, centerOfFinalLine.Y), null);
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("iAlopVjmZCQWtlFWdddC", footText), canvas, new SKPoint(diameter3.X - (int)Junction / 2, diameter3.Y), new SKPoint(diameter3.X + (int)Junction / 2, diameter3.Y), null);

                // Both vertical lines share x = width/12 and meet at diameter2.Y, stacking two
                // spans from the feeds to the lower end: 10 to 44 and 44 to 90 at 120 by 120.
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("I", footText), canvas, new SKPoint(width / 12, radius1.Y), new SKPoint(width / 12, diameter2.Y), null);
                DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("L", footText), canvas, new SKPoint(width / 12, diameter2.Y), new SKPoint(width / 12, diameter3.Y), null);


        }

        /// <summary>
        /// GetIcon and GetIconType name the same type, so change both together.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(MultiSettingsTarget), null);
        }

        public override Type GetIconType()
        {
            return typeof(MultiSettingsTarget);
        }
        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1653();
        }
    }
}
