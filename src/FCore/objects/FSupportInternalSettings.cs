/*
 * Holds a support's tip, beam, middle and bottom cross-section sizes, writes them to and reads
 * them from a binary stream, and draws a schematic overlay of the support with dimension lines.
 * Serialize and Deserialize must stay in step: each delegates to the base class only when
 * SettingsSerializationHelper.UseInternalPersistance is false, then handles a depth marker
 * followed by the same seven values in the same order. The display methods derive opacity,
 * subtitle and category from the diameter fields, and CreateInstance returns a memberwise copy.
 */
using MiteZa.basic;
using MiteZa.pelleria;
using MiteZa.io;
using MiteZa.manifold;
using System;
using SkiaSharp;

namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSupportInternalSettings)]
    public sealed class FSupportInternalSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// The range allows negative depths down to -5, and the attribute marks this value as not
        /// editable.
        /// </summary>
        [FRange(Min = -5f, Max = 5f, Delta = 0.1f, Editable = false, Name = "TipContactDepth", NameVisible = true)]
        public float TipContactDepth;
        /// <summary> Cross-section type. </summary>
        [FRange(Min = .1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "CrossSectionType", ControlVisible = false)]
        public FSupportGeometryType Type;
        /// <summary>
        /// Diameter of the top leg cross-section. In case of circular cross-section it is simply the diameter.
        /// </summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "TipDiameter", NameVisible = true)]
        public float DiameterTop = 0.6f;
        [FRange(Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipBeamDiameter", NameVisible = true)]

        public float TipBeamDiameter = .3f;
        [FRange(Min = .1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipFootBeamDiameter", NameVisible = true)]
        public float TipFootBeamDiameter = 0.3f;
        /// <summary> Cross-section of the diameter in the middle. In case of circular cross-section it is simply the diameter. </summary>
        [FRange(Min = .1f, Max = 10f, Delta = .25f, Editable = true, Name = "DiameterInTheMiddle")]
        public float DiameterMiddle = .6f;
        /// <summary> Cross-section of the diameter at the bottom. In case of circular cross-section it is simply the diameter. </summary>
        [FRange(Min = .1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "DiameterAtTheBottom", NameVisible = true)]
        public float DiameterBottom = .6f;
        /// <summary>
        /// Brace is not among the seven values Serialize writes, so it does not travel through
        /// Serialize and Deserialize.
        /// </summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "Brace", NameVisible = true)]
        public Boolean Brace = true;

        /// <summary>Default constructor required for serialization and file I/O.</summary>
        public FSupportInternalSettings()
        {
        }

        #region IPersistent implementation
        /// <summary>
        /// Must equal the number of values written after the depth marker: six floats plus Type
        /// make seven, so adding a persisted field means changing this count too.
        /// </summary>
        public short PropertyCount
        {
            get
            {
                return 7;
            }
        }

        public void Serialize(ObjectWriter outStream)
        {
            // Because the flag is read through the type itself, it must have the same value when
            // reading as when writing, or Deserialize will expect a base block that is absent, or
            // skip one that is present.
            if (!SettingsSerializationHelper.UseInternalPersistance)
            {
                base.Serialize(outStream);
            }

            // The depth marker precedes the field values, and Deserialize consumes it with
            // LoadDepth at the same position.
            SettingsSerializationHelper.ApplyDepth(outStream, PropertyCount);
            // Reading is positional, so this order must match the reads in Deserialize field for
            // field; swapping two floats would silently exchange their values.
            outStream.Write(DiameterTop);
            outStream.Write(TipBeamDiameter);
            outStream.Write(TipContactDepth);
            outStream.Write(TipFootBeamDiameter);
            outStream.Write(DiameterMiddle);
            outStream.Write(DiameterBottom);
            outStream.Write(Type);
        }

        public void Deserialize(ObjectReader refBinStream)
        {
            if (!SettingsSerializationHelper.UseInternalPersistance)
            {
                base.Deserialize(refBinStream);
            }

            SettingsSerializationHelper.LoadDepth(refBinStream);
            DiameterTop = refBinStream.ReadFloat();
            TipBeamDiameter = refBinStream.ReadFloat();
            TipContactDepth = refBinStream.ReadFloat();
            TipFootBeamDiameter = refBinStream.ReadFloat();
            DiameterMiddle = refBinStream.ReadFloat();
            DiameterBottom = refBinStream.ReadFloat();
            Type = refBinStream.ReadSupportType();
        }
        #endregion

        /// <summary>
        /// Opacity is taken directly from DiameterTop, so the default top diameter of 0.6 yields
        /// 0.6.
        /// </summary>
        public override float GetOpacity()
        {
            return this.DiameterTop;
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // A shallow copy: the float and Boolean fields are copied by value, so editing the
            // copy leaves those fields of the original unchanged.
            return (FSupportInternalSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText2583();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(PanelIcon), null);
        }

        public override Type GetIconType()
        {
            return typeof(PanelIcon);
        }

        public override string GetSubtitle()
        {
            // The subtitle shows the top diameter, and the category name below shows the middle
            // diameter, both formatted by RandomUtils.FormatFloat.
            return RandomUtils.FormatFloat(this.DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(this.DiameterMiddle);
        }

        public override string GetGroupName()
        {
            return EncodedStringTable.LookupString(-2032513257);
        }

        public override void DrawOverlay(int width, int height, SKCanvas g, string appPath = "")
        {
            // All three widths are fixed at 20 and ignore the diameter fields, so every arrow and
            // node dot is drawn the same size.
            float width25 = 20;
            float width15 = 20;
            float width5 = 20;

            // The coordinates use integer division: with width 120 and height 120, p8 is (60,10),
            // p4 is (60,90), p7 is (30,110) and p6 is (90,110).
            SKPoint p8 = new SKPoint(width / 2, height / 12);
            SKPoint p4 = new SKPoint(width / 2, 3 * height / 4);
            SKPoint p7 = new SKPoint(width / 4, 11 * height / 12);
            SKPoint p6 = new SKPoint(3 * width / 4, 11 * height / 12);

            // Traces a C-shaped frame open to the right: a top band down to height/12, a left
            // strip width/12 wide, and a bottom band from 11*height/12; with width 100, width/12
            // truncates to 8.
            SKPoint[] polyPoints = new SKPoint[] {
                new SKPoint(0,0), new SKPoint(width,0), new SKPoint(width, height/12), new SKPoint(width/12, height/12), new SKPoint(width/12, 11*height/12), new SKPoint(width, 11*height/12), new
                SKPoint(width, height), new SKPoint(0, height)
            };
            DrawingHelpers.DrawNodeBackdrop(g, polyPoints, false, false, false);

            // Joins the top node to the middle node, then the middle node to each foot, giving a
            // Y-shaped support.
            DrawingHelpers.DrawArrow(g, p8, p4, width25, width15);
            DrawingHelpers.DrawArrow(g, p4, p7, width15, width5);
            DrawingHelpers.DrawArrow(g, p4, p6, width15, width5);

            DrawingHelpers.DrawNodeDot(g, p8, width25);
            DrawingHelpers.DrawNodeDot(g, p4, width15);
            DrawingHelpers.DrawNodeDot(g, p7, width5);
            DrawingHelpers.DrawNodeDot(g, p6, width5);

            // Each dimension line is coloured by ResolveSelectionColor from a looked-up key and
            // appPath; this first one spans the top node horizontally.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032605207), appPath), g, new SKPoint(p8.X - width25 / 2, p8.Y), new SKPoint(p8.X + width25 / 2, p8.Y), null);
            // Drawn 20 below the top node and extended 5 past each side, so it does not overlap
            // the first line.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465822), appPath), g, new SKPoint(p8.X - width25 / 2 - 5, p8.Y + 20), new SKPoint(p8.X + width25 / 2 + 5, p8.Y + 20), null);
            // Vertical lines placed width25 to the right of the top node and of the right foot.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465838), appPath), g, new SKPoint(p8.X + width25, p8.Y - width25 / 2), new SKPoint(p8.X + width25, p8.Y + width25 / 2), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465838), appPath), g, new SKPoint(p6.X + width25, p6.Y - width25 / 2), new SKPoint(p6.X + width25, p6.Y + width25 / 2), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), appPath), g, new SKPoint(p4.X - width15 / 2, p4.Y), new SKPoint(p4.X + width15 / 2, p4.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032605189), appPath), g, new SKPoint(p7.X - width5 / 2, p7.Y), new SKPoint(p7.X + width5 / 2, p7.Y), null);
            // The only slanted line, running from 23 above to 15 above the left foot and shifted
            // 10 to the right.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465670), appPath), g, new SKPoint(p7.X - width5 / 2 + 10, p7.Y - 23), new SKPoint(p7.X + width5 / 2 + 10, p7.Y - 15), null);
        }
    }
}
