/*
 * Holds four float settings for a single sprue, stores them after the base properties and the
 * depth step, clones itself and paints a vertical sketch. Serialize and Deserialize handle the
 * four floats in declaration order, and PropertyCount must equal that number. DrawOverlay ignores
 * the field values: it draws a profile with constant pixel widths from a top band down to three
 * quarters of the height, then labels the ends, the middle and the overall length.
 */
using System;
using System.Collections.Generic;
using FCore.DataStore;
using FCore.feditor;
using FCore.pelleria;
using FCore.pelleria.objloader;
using FCore.io;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [FileType(FTypes.FSprueSingleSettings)]
    public sealed class FSprueSingleSettings : FAttachedObjectSettings, ISerializableSettings
    {
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheObject")]
		public float DiameterBegin = 3;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterInTheMiddle")]
		public float DiameterMiddle = 5;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheEnd")]
		public float DiameterEnd = 4;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "LengthOfTheReservoir")]
		public float Length = 12;

        /// <summary>
        /// Equals the four floats written and read below; change all three together.
        /// </summary>
        public short PropertyCount => 4;

        /// <summary>
        /// Writes are read back by position in Deserialize, so this order is the format.
        /// </summary>
        public void Serialize(SettingsWriter writer)
        {
            if (!SerializationHelper.SkipBaseProperties)
            {
                base.Serialize(writer);
            }
            SerializationHelper.ApplyDepth(writer, PropertyCount);

            writer.WriteFloat(this.DiameterBegin);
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
            SerializationHelper.LoadDepth(reader);
            this.DiameterBegin = reader.ReadFloat();
            this.DiameterMiddle = reader.ReadFloat();
            this.DiameterEnd = reader.ReadFloat();
            this.Length = reader.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // Shallow copy; every field declared here is a float, so the clone's copies are
            // independent.
            FSprueSingleSettings settings = (FSprueSingleSettings)this.MemberwiseClone();            
            return settings;
        }


        /// <summary>
        /// Create AObject MiniIcons
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="canvas"></param>
        public override void DrawOverlay(int width, int height, SKCanvas canvas, string footText = "")
        {

            // Constant pixel sizes: rtrn for the top end, Junction for the wide middle,
            // FromStartWithBigger for the lower end.
            float rtrn = 30;
            float FromStartWithBigger = 40;
            float Junction = 60;
            // p sits at height/12 and p2 at three quarters of the height, with jm as their
            // midpoint; at 120 by 120 they are (60,10), (60,90) and (60,50).
            SKPoint p = new SKPoint(width / 2, height / 12);
            SKPoint p2 = new SKPoint(width / 2, 3 * height / 4);
            SKPoint jm = new SKPoint(((p.X + p2.X) / 2), ((p.Y + p2.Y) / 2));

            // Only a top band is drawn; the lower end of the axis stands free above the bottom of
            // the canvas.
            SKPoint[] boundriesUp = new SKPoint[]
	            {
		            new SKPoint(0,0),
		            new SKPoint(width, 0),
		            new SKPoint(width, height/12),
		            new SKPoint(0, height/12)
	            };
            DrawingHelpers.DrawNodeBackdrop(canvas, boundriesUp, false, false, false);
            // Half widths run 15, 15, 30, 30, 20, 20 from 0 at p to 1 at p2, so the lower end
            // stays wider than the top.
            List<ProfilePoint> currentProfil = new List<ProfilePoint>();
            currentProfil.Add(new ProfilePoint(0, rtrn / 2));
            currentProfil.Add(new ProfilePoint(0.1f, rtrn / 2));
            currentProfil.Add(new ProfilePoint(0.3f, Junction / 2));
            currentProfil.Add(new ProfilePoint(0.7f, Junction / 2));
            currentProfil.Add(new ProfilePoint(0.9f, FromStartWithBigger / 2));
            currentProfil.Add(new ProfilePoint(1, FromStartWithBigger / 2));
            DrawingHelpers.DrawAlongAxis(canvas, p, p2, currentProfil);
            DrawingHelpers.DrawNodeDot(canvas, p, rtrn);
            DrawingHelpers.DrawNodeDot(canvas, p2, FromStartWithBigger);
            // The cast binds first, so (int)rtrn / 2 is 15; each line spans its full pixel size
            // centred on p, jm or p2.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("hFXIQtZXHPImUadzqgqX", footText), canvas, new SKPoint(p.X - (int)rtrn / 2, p.Y), new SKPoint(p.X + (int)rtrn / 2, p.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("BarYnGTVFWGECIoDwTAh", footText), canvas, new SKPoint(jm.X - (int)Junction / 2, jm.Y), new SKPoint(jm.X + (int)Junction / 2, jm.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("iAlopVjmZCQWtlFWdddC", footText), canvas, new SKPoint(p2.X - (int)FromStartWithBigger / 2, p2.Y), new SKPoint(p2.X + (int)FromStartWithBigger / 2, p2.Y), null);
            // The vertical line at x = width/12 spans the whole axis from p to p2, 10 to 90 at
            // height 120.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("L", footText), canvas, new SKPoint(width / 12, p.Y), new SKPoint(width / 12, p2.Y), null);

        }

        /// <summary>
        /// Keep in step with GetIconType, which names the same type.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(BendArrowIcon), null);
        }

        public override Type GetIconType()
        {
            return typeof(BendArrowIcon);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1693();
        }
    }
}
