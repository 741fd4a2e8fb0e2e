/*
 * Holds the seven tunable values for an internal-tree support and exposes them to the editor
 * through FRange attributes. Supplies list text and an icon, copies itself with CreateInstance,
 * and writes or reads its values in a fixed stream layout. Serialize and Deserialize must stay in
 * step: base fields first unless SkipBase is set, then the depth header, then six floats and the
 * geometry type as an int. DrawOverlay paints a schematic of a two-tip tree and marks each
 * measured width with a coloured dimension line.
 */
using System;
using System.Windows.Forms;
using FCore.ftui.treeview;
using FCore.io;
using FCore.objects.items;
using FCore.pelleria;
using FCore.utils;
using SkiaSharp;

namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSupportInternalTreeSettings)]
    public sealed class FSupportInternalTreeSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// Stored last in the stream as its int value; the editor shows it but cannot change it.
        /// </summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "CrossSectionType")]
        public FSupportGeometryType Type;

        [FRange(Min = 0.1f, Max = 10f, Delta = .25f, Editable = true, Name = "TipDiameter", NameVisible = true)]
        public float DiameterTop = 0.6f;

        [FRange(Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipBeamDiameter", NameVisible = true)]
        public float TipBeamDiameter = 0.3f;

        /// <summary>
        /// The only value here whose range goes below zero, from -5 to 5; the editor shows it
        /// read-only.
        /// </summary>
        [FRange(Min = -5f, Max = 5f, Delta = 0.1f, Editable = false, Name = "TipContactDepth", NameVisible = true)]
        public float TipContactDepth = 0f;

        [FRange(Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipFootBeamDiameter", NameVisible = true)]
        public float TipFootBeamDiameter = 0.3f;

        [FRange(Min = 0.1f, Max = 10f, Delta = .25f, Editable = true, Name = "DiameterAtTheJoint")]
        public float DiameterMiddle = 0.6f;

        [FRange(Min = 0.1f, Max = 10f, Delta = .25f, Editable = true, Name = "DiameterAtTheBottom")]
        public float DiameterBottom = 0.6f;

        public FSupportInternalTreeSettings()
        {
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // MemberwiseClone is a shallow copy, but every field is a float or an enum, so the
            // clone shares no mutable state with this instance.
            var asi = (FSupportInternalTreeSettings) MemberwiseClone();
            return asi;
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText2403();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(LineGlyph), null);
        }

        public override System.Type GetIconType()
        {
            return typeof(LineGlyph);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(DiameterMiddle);
        }

        /// <summary>
        /// Returns the tip diameter unchanged.
        /// </summary>
        public override float GetOpacity()
        {
            return DiameterTop;
        }

        public override string GetGroupName()
        {
            return EncodedStringTable.LookupString(-2032513257);
        }

        /// <summary>
        /// Matches the seven values Serialize writes and is passed to ApplyDepth with them.
        /// </summary>
        public short PropertyCount => 7;

        public void Serialize(ObjectWriter f)
        {
            // Deserialize checks the same SkipBase flag, so both sides agree on whether base
            // fields lead the stream.
            if (!SettingsSerializationHelper.SkipBase)
                base.Serialize(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The write order here is the stored layout; Deserialize reads in exactly this order,
            // and any change must be made on both sides.
            f.Write(DiameterTop);
            f.Write(TipBeamDiameter);
            f.Write(TipContactDepth);
            f.Write(TipFootBeamDiameter);
            f.Write(DiameterMiddle);
            f.Write(DiameterBottom);
            f.Write((int)Type);
        }

        public void Deserialize(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.Deserialize(f);
            SettingsSerializationHelper.LoadDepth(f);
            DiameterTop = f.ReadFloat();
            TipBeamDiameter = f.ReadFloat();
            TipContactDepth = f.ReadFloat();
            TipFootBeamDiameter = f.ReadFloat();
            DiameterMiddle = f.ReadFloat();
            DiameterBottom = f.ReadFloat();
            // The int read back is cast straight to the enum with no range check.
            Type = (FSupportGeometryType)f.ReadInt();
        }

        public override void DrawOverlay(int w, int canvasHeight, SKCanvas canvas, string dimUnit= "")
        {
            // All three widths are 20 pixels; lineThick sizes the tip nodes, lineThick2 the centre
            // node and lineGapH the base node.
            float lineThick = 20f;
            float lineThick2 = 20f;
            float lineGapH = 20f;

            // Integer division runs before conversion to float; for w = 240 and canvasHeight = 360
            // the points are p1 (60, 30), p2 (180, 30), centre (120, 180) and centre2 (120, 330).
            SKPoint p1 = new SKPoint(w / 4, canvasHeight / 12);
            SKPoint p2 = new SKPoint(3 * w / 4, canvasHeight / 12);
            SKPoint centre = new SKPoint(w / 2, canvasHeight / 2);
            SKPoint centre2 = new SKPoint(w / 2, 11 * canvasHeight / 12);
            // Traces a bracket outline: a full-width band across the top twelfth, a left strip at
            // w/12, and a full-width band across the bottom twelfth.
            SKPoint[] pts =
            {
                new SKPoint(0, 0), new SKPoint(w, 0), new SKPoint(w, canvasHeight / 12),
                new SKPoint(w / 12, canvasHeight / 12), new SKPoint(w / 12, 11 * canvasHeight / 12),
                new SKPoint(w, 11 * canvasHeight / 12),
                new SKPoint(w, canvasHeight), new SKPoint(0, canvasHeight)
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, pts, false, false, false);
            // lines
            DrawingHelpers.DrawArrow(canvas, centre, p1, lineThick, lineThick2 + 1);
            // Each tip arrow ends one pixel wider than the centre node width; the downward arrow
            // runs from centre node width to base node width.
            DrawingHelpers.DrawArrow(canvas, centre, p2, lineThick, lineThick2 + 1);
            DrawingHelpers.DrawArrow(canvas, centre, centre2, lineThick2, lineGapH);

            // Dots are drawn after the arrows so they sit over the arrow ends.
            DrawingHelpers.DrawNodeDot(canvas, p1, lineThick);
            DrawingHelpers.DrawNodeDot(canvas, p2, lineThick);
            DrawingHelpers.DrawNodeDot(canvas, centre, lineThick2);
            DrawingHelpers.DrawNodeDot(canvas, centre2, lineGapH);

            // Each dimension line is coloured by ResolveSelectionColor from a looked-up key and
            // the unit; this one spans the tip node, e.g. from 50 to 70 when p1.X is 60.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032605207), dimUnit), canvas,
                new SKPoint(p1.X - (int)lineThick / 2, p1.Y), new SKPoint(p1.X + (int)lineThick / 2, p1.Y), null);

            // Same width shifted 5 pixels right and one node width down, below the first tip.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465822), dimUnit), canvas,
                new SKPoint(p1.X - (int)lineThick / 2 + 5, p1.Y + lineThick), new SKPoint(p1.X + (int)lineThick / 2 + 5, p1.Y + lineThick), null);

            // Vertical lines one node width to the right; the same key marks both the tip and the
            // base.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465838), dimUnit), canvas,
                new SKPoint(p1.X + (int)lineThick, p1.Y - (int)lineThick / 2),
                new SKPoint(p1.X + (int)lineThick, p1.Y + (int)lineThick / 2), null);
            
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465838), dimUnit), canvas,
                new SKPoint(centre2.X + (int)lineThick, centre2.Y - (int)lineThick / 2),
                new SKPoint(centre2.X + (int)lineThick, centre2.Y + (int)lineThick / 2), null);

            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), dimUnit), canvas,
                new SKPoint(centre.X - (int)lineThick2 / 2, centre.Y),
                new SKPoint(centre.X + (int)lineThick2 / 2, centre.Y), null);

            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032605189), dimUnit), canvas,
                new SKPoint(centre2.X - (int)lineGapH / 2, centre2.Y), new SKPoint(centre2.X + (int)lineGapH / 2, centre2.Y), null);

            // Sits 20 pixels above the base node and extends 5 pixels past its width on each side.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465670), dimUnit), canvas,
                new SKPoint(centre2.X - (int)lineThick / 2 - 5, centre2.Y - 20),
                new SKPoint(centre2.X + (int)lineThick / 2 + 5, centre2.Y - 20), null);
        }
    }
}
