/*
 * Holds five float settings for a ring-shaped sprue, stores them after the base properties and the
 * depth step, clones itself and paints a sketch of a feed line passing through a ring. Serialize
 * and Deserialize handle the same five floats in the same order, and PropertyCount must stay equal
 * to that number. In DrawOverlay the ring sizes follow the canvas width, while the end sizes are
 * constant pixels and the field values are not used.
 */
using System;
using FCore.DataStore;
using FCore.feditor;
using FCore.pelleria;
using FCore.pelleria.objloader;
using FCore.io;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [FileType(FTypes.FSprueRingSettings)]
    public sealed class FSprueRingSettings : FAttachedObjectSettings, ISerializableSettings
    {
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheObject")]
		public float DiameterObject = 3;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=true, Name = "DiameterAtTheRing")]
		public float DiameterEnd = 5;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "HeightOfTheRing", NameVisible=true)]
		public float Height = 6;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "InnerDiameter")]
		public float RingInnerDiameter = 10;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable=false, Name = "OuterDiameter")]
		public float RingOuterDiameter = 16;

        /// <summary>
        /// Equals the five floats written and read below; all three must change together.
        /// </summary>
        public short PropertyCount => 5;

        /// <summary>
        /// The write order is the format Deserialize reads back by position.
        /// </summary>
        public void Serialize(SettingsWriter writer)
        {
            if (!SerializationHelper.SkipBaseProperties)
            {
                base.Serialize(writer);
            }
            SerializationHelper.ApplyDepth(writer, PropertyCount);

            writer.WriteFloat(this.DiameterObject);
            writer.WriteFloat(this.DiameterEnd);
            writer.WriteFloat(this.Height);
            writer.WriteFloat(this.RingInnerDiameter);
            writer.WriteFloat(this.RingOuterDiameter);
        }

        public void Deserialize(IValueReader reader)
        {
            if (!SerializationHelper.SkipBaseProperties)
            {
                base.Deserialize(reader);
            }
            SerializationHelper.LoadDepth(reader);
            this.DiameterObject = reader.ReadFloat();
            this.DiameterEnd = reader.ReadFloat();
            this.Height = reader.ReadFloat();
            this.RingInnerDiameter = reader.ReadFloat();
            this.RingOuterDiameter = reader.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
           // Shallow copy; the fields declared here are all floats, so the clone's copies are
           // independent.
           FSprueRingSettings settings = (FSprueRingSettings)this.MemberwiseClone();            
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

            // SmallWidth and SprueWidth follow the canvas: at width 120 they are 70 and 110,
            // because the int product is divided before it becomes a float.
            float rtrn = 30;
            float FromStartWithBigger = 40;
            float SmallWidth = 7 * width / 12;
            float SprueWidth = 11 * width / 12;
            // Integer division keeps the points on the centre line: at 120 by 120, p is (60,10),
            // jm (60,60) and p2 (60,110).
            SKPoint p = new SKPoint(width / 2, height / 12);
            SKPoint jm = new SKPoint(width / 2, height / 2);
            SKPoint p2 = new SKPoint(width / 2, 11 * height / 12);
            // The ring's top and bottom lie SprueWidth/2 above and below jm, y 5 and 115 at 120 by
            // 120, truncated by the int cast.
            SKPoint pMiddleEnd = new SKPoint(width / 2, (int)(height / 2 - SprueWidth / 2f));
            SKPoint pMiddleStart = new SKPoint(width / 2, (int)(height / 2 + SprueWidth / 2f));
            SKPoint[] boundriesUp = new SKPoint[]
	            {
		            new SKPoint(0,0),
		            new SKPoint(width, 0),
		            new SKPoint(width, height/12),
		            new SKPoint(0, height/12)
	            };
            DrawingHelpers.DrawNodeBackdrop(canvas, boundriesUp, false, false, false);
            SKPoint[] BoundriesBottom = new SKPoint[]
	            {
		            new SKPoint(0,11 * height / 12),
		            new SKPoint(width, 11 * height / 12),
		            new SKPoint(width, height),
		            new SKPoint(0, height)
	            };
            DrawingHelpers.DrawNodeBackdrop(canvas, BoundriesBottom, false, false, false);

            // The upper arrow runs from p to the top of the ring and the lower one from its bottom
            // to p2; the end sizes are swapped so both are wide at the ring.
            DrawingHelpers.DrawArrow(canvas, p, pMiddleEnd, rtrn, FromStartWithBigger);
            DrawingHelpers.DrawArrow(canvas, pMiddleStart, p2, FromStartWithBigger, rtrn);

            // The white SmallWidth dot is drawn after the SprueWidth dot in the scene's node line
            // colour, on the same centre, so it lies on top and leaves a band (SprueWidth -
            // SmallWidth)/2 thick.
            DrawingHelpers.DrawNodeDot(canvas, jm, SprueWidth, SceneState.GetSettings().NodeLineColor);
            DrawingHelpers.DrawNodeDot(canvas, jm, SmallWidth, SKColors.White);

            // Drawn after the arrows so these dots cover the arrow ends.
            DrawingHelpers.DrawNodeDot(canvas, p, rtrn);
            DrawingHelpers.DrawNodeDot(canvas, pMiddleEnd, FromStartWithBigger);
            DrawingHelpers.DrawNodeDot(canvas, pMiddleStart, FromStartWithBigger);
            DrawingHelpers.DrawNodeDot(canvas, p2, rtrn);

            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("ZQKnqHgAwIVxvbYZkqOl", footText), canvas, new SKPoint(p.X - (int)rtrn / 2, p.Y), new SKPoint(p.X + (int)rtrn / 2, p.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("iAlopVjmZCQWtlFWdddC", footText), canvas, new SKPoint(pMiddleEnd.X - (int)FromStartWithBigger / 2, pMiddleEnd.Y), new SKPoint(pMiddleEnd.X + (int)FromStartWithBigger / 2, pMiddleEnd.Y), null);

            // Band thickness on each side of the ring: (110 - 70) / 2 = 20 at width 120.
            float add = (SprueWidth - SmallWidth) / 2f;
            // The left line spans the outer ring, 5 to 115 at 120 by 120; the right line at
            // 11*width/12 is inset by add at both ends, 25 to 95, a span of 70 that equals
            // SmallWidth.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("C", footText), canvas, new SKPoint(width / 12, pMiddleEnd.Y), new SKPoint(width / 12, pMiddleStart.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor("A", footText), canvas, new SKPoint(11 * width / 12, pMiddleEnd.Y+(int)add), new SKPoint(11 * width / 12, pMiddleStart.Y-(int)add), null);

        }



        /// <summary>
        /// Keep in step with GetIconType, which names the same type.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(RingSettingsTarget), null);
        }

        public override Type GetIconType()
        {
            return typeof(RingSettingsTarget);
        }
        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1673();
        }
    }
}
