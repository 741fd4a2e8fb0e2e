/*
 * Holds three float diameters for an internal reservoir section, stores them after the base
 * properties and the depth step, clones itself and paints a vertical sketch. Serialize and
 * Deserialize must stay in step, and PropertyCount is three because exactly three floats follow
 * the depth step. DrawOverlay ignores the field values and draws constant pixel sizes between
 * bands at the top and bottom of the canvas.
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
    [FileType(FTypes.FSprueReservoirInternalSettings)]
    public sealed class FSprueReservoirInternalSettings : FAttachedObjectSettings, ISerializableSettings
    {
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtPoint1")]
		public float DiameterBegin = 1f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterInTheMiddle")]
		public float DiameterMiddle = 3f;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtPoint2")]
		public float DiameterEnd = 1f;

        /// <summary>
        /// Must match the three floats written below; a new field needs this count and both methods
        /// updated together.
        /// </summary>
        public short PropertyCount => 3;

        /// <summary>
        /// The reads in Deserialize are positional, so this order of writes is the format.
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
        }

        public override FAttachedObjectSettings CreateInstance()
        {
          // Shallow copy; the fields declared here are floats, so the clone's values are
          // independent.
          FSprueReservoirInternalSettings settings = (FSprueReservoirInternalSettings)this.MemberwiseClone();                
            return settings;
        }

        public override void DrawOverlay(int width, int height, SKCanvas canvas, string footText = "")
        {
            // Constant pixel sizes: rtrn for the top end, Junction for the wide middle,
            // FromStartWithBigger for the bottom end.
            float rtrn = 30;
            float FromStartWithBigger = 30;
            float Junction = 60;
            // Integer division puts the axis on the vertical centre line; at 120 by 120, p is
            // (60,10), jm (60,60) and p2 (60,110), on the inner edges of the two bands.
            SKPoint p = new SKPoint(width / 2, height / 12);
            SKPoint p2 = new SKPoint(width / 2, 11 * height / 12);
            SKPoint jm = new SKPoint(width / 2, height / 2);
            SKPoint[] boundriesUp = new SKPoint[]
	            {
		            new SKPoint(0,0),
		            new SKPoint(width, 0),
		            new SKPoint(width, height/12),
		            new SKPoint(0, height/12)
	            };
            DrawingHelpers.DrawNodeBackdrop(canvas, boundriesUp, false, false, false);
            // Covers the bottom twelfth, mirroring boundriesUp, so both ends of the axis touch a
            // backdrop.
            SKPoint[] BoundriesBottom = new SKPoint[]
	            {
		            new SKPoint(0,11 * height / 12),
		            new SKPoint(width, 11 * height / 12),
		            new SKPoint(width, height),
		            new SKPoint(0, height)
	            };
            DrawingHelpers.DrawNodeBackdrop(canvas, BoundriesBottom, false, false, false);
            // Half widths run 15, 15, 30, 30, 15, 15 as the position goes from 0 at p to 1 at p2,
            // so only the middle section widens.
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
            // Each line is centred on its point and spans the full size; (int)Junction / 2 is 30,
            // so the middle line runs x 30 to 90 on a 120-wide canvas.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("hFXIQtZXHPImUadzqgqX", footText), canvas, new SKPoint(p.X - (int)rtrn / 2, p.Y), new SKPoint(p.X + (int)rtrn / 2, p.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("BarYnGTVFWGECIoDwTAh", footText), canvas, new SKPoint(jm.X - (int)Junction / 2, jm.Y), new SKPoint(jm.X + (int)Junction / 2, jm.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("iAlopVjmZCQWtlFWdddC", footText), canvas, new SKPoint(p2.X - (int)FromStartWithBigger / 2, p2.Y), new SKPoint(p2.X + (int)FromStartWithBigger / 2, p2.Y), null);

        }

        /// <summary>
        /// Keep in step with GetIconType, which names the same type.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(CornerMarkDrawing), null);
        }

        public override Type GetIconType()
        {
            return typeof(CornerMarkDrawing);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1623();
        }
    }
}
