/*
 * Holds four editable values for an attached object (two thicknesses or offsets, a hollow flag and
 * a width), stores and restores them, and draws a labelled sketch of the shape they describe.
 * Serialize and Deserialize handle the values in one fixed order and include the base class data
 * only outside compatibility mode. CreateInstance copies the object, and the title, icon,
 * subtitle, category and group getters supply text and images for display. DrawOverlay traces a
 * six-point outline from the canvas size, with dimension lines whose colour depends on the comment
 * argument.
 */
using System;
using SkiaSharp;

using MiteZa.io;
using MiteZa.pelleria;

namespace FCore.objects {
    [Serializable, ObjectType(FTypes.FSupportBaseConnectorSettings)]
    public sealed class FSupportBaseConnectorSettings : FAttachedObjectSettings, IPersistentSettings {
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "BaseplateThickness")]
        public float Height = 1f;
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "OverhangBaseplate")]
        public float Offset = 0.5f;
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "HollowedOnTop")]
        public bool Hollow = true;
        [FRange(Min = 0.1f, Max = 50f, Delta = 0.1f, Editable = true, Name = "Width", NameVisible = true)]
        public float Width = 5f;

        /// <summary>
        /// Passed to ApplyDepth, so it must match the four values written below.
        /// </summary>
        public short PropertyCount { get => 4; }
        public void Serialize(ObjectWriter writer)
        {
            // Deserialize checks the same flag, so both sides must run in the same mode or the
            // stream goes out of step.
            if(!SettingsSerializationHelper.CompatibilityMode)
                base.Serialize(writer);
            SettingsSerializationHelper.ApplyDepth(writer, PropertyCount);
            // Height, Offset, Hollow, Width: Deserialize reads in this order, and changing it
            // breaks stored data.
            writer.Write(Height);
            writer.Write(Offset);
            writer.Write(Hollow);
            writer.Write(Width);
        }
        public void Deserialize(ObjectReader reader) {
            if(!SettingsSerializationHelper.CompatibilityMode) {
                base.Deserialize(reader);
            }
            SettingsSerializationHelper.LoadDepth(reader);
            Height = reader.ReadFloat();
            Offset = reader.ReadFloat();
            Hollow = reader.ReadFlag();
            Width = reader.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance() {
            // A shallow copy is enough here, because all four fields are value types and the copy
            // gets its own values.
            return (FSupportBaseConnectorSettings)MemberwiseClone();
        }

        public override string GetTitle() {
            return LocalizedStrings.Supports();
        }

        public override SKBitmap GetIcon() {
            return IconCache.GetIcon(typeof(TriangleOutlineIcon), null);
        }

        public override Type GetIconType() {
            return typeof(TriangleOutlineIcon);
        }

        public override string GetSubtitle() {
            return EncodedStringTable.LookupString(-2032513257);
        }

        public override string GetCategoryName() {
            return EncodedStringTable.LookupString(-2032513257);
        }

        public override string GetGroupName() {
            FSupportBaseConnectorSettings supportBaseConnectorSettings = this;
            // The group name starts with Height, formatted as text, and then adds two fixed
            // strings.
            return RandomUtils.FormatFloat(supportBaseConnectorSettings.Height) + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText086();
        }
        public override void DrawOverlay(int width, int height, SKCanvas canvas, string comment = "") {
            float ofs = 60;
            float h = 100;
            // For a 600x480 canvas, mid_width is 200 and mid_height is 320 (eight twelfths of the
            // height).
            int mid_width = width / 3;
            int mid_height = (height * 8) / 12;

            //make points for line
            var p0 = new SKPoint(0, mid_height);
            // When hollow, p1 and p2 sit half of h (50 px) above the baseline; otherwise the block
            // below raises them the full 100 px.
            var p1 = new SKPoint(0, mid_height - (int)(0.5f * h));
            var p2 = new SKPoint(mid_width, mid_height - (int)(0.5f * h));

            // In the example, p3, p4 and p5 get X values of 230, 290 and 260, and p5 returns to
            // the baseline.
            var p3 = new SKPoint(mid_width + 0.5f * (int)ofs, mid_height - (int)h);
            var p4 = new SKPoint(mid_width + (int)(1.5f * ofs), mid_height - (int)h);
            var p5 = new SKPoint(mid_width + (int)ofs, mid_height);
            if(!Hollow) {
                p1.Y = mid_height - (int)h;
                p2.Y = mid_height - (int)h;
            }
            SKPoint[] points = {
                p0,
                p1,
                p2,
                p3,
                p4,
                p5,
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, points, true, false, false);

            // Vertical dimension drawn 120 px in from the right edge, from the top height (p4)
            // down to the baseline.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032469480), comment), canvas,
                new SKPoint(width - 120, p4.Y),
                new SKPoint(width - 120, p0.Y), null);

            // Horizontal dimension 20 px below the baseline, spanning from p5 to p4.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032450277), comment), canvas,
                new SKPoint(p5.X, p5.Y + 20),
                new SKPoint(p4.X, p5.Y + 20), null);

            // Runs from p5 to 100 px left of p0, which lies off the left edge of the canvas.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032452801), comment), canvas,
                new SKPoint(p5.X, p5.Y + 20),
                new SKPoint(p0.X - 100, p0.Y + 20), null);
        }
    }
}
