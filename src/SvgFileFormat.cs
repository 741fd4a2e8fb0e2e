/*
 * Imports an svg file as curves grouped into layers by height, with the option of also building a
 * hatched mesh from those curves. Execute hands the file path to parseSvg, which reads the
 * top-level groups of the XML. It turns point lists from two element kinds into 2D polylines,
 * merges groups that share a height, and records a bounding box that includes those heights. The
 * result is a CurvesDisplay in the stl group. When hatching is on, MeshConverter builds a mesh
 * from it, MeshSimplifier can reduce that mesh, and Objects gets a hatch group and, if asked, the
 * curves group as well.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

[ToolbarHint(".svg",
    CommandCategory.Open,
    "\n   (Standard vector graphics). .Svg is a ascii file format to store coordinates. It might be handy to view what you are exporting. Some machine require Svg files. This can be either all layers in 1 file or one file per layer. You can import 1 file at a time.\n    ",
    0)]
sealed class SvgFileFormat : ImportOperation
{
    #region Fields

    /// <summary>
    /// Object group that receives the imported curves.
    /// </summary>
    private SvgFileDisplay stl
    {
        get; set;
    }

    /// <summary>
    /// Field names don't follow the constructor parameters they come from: taggedSection holds
    /// _swapInAssembly (hatching on) and saveSection holds _taggedSection (keep the curves too).
    /// </summary>
    private bool taggedSection;
    private float noInfill;
    private bool saveSection;
    private bool simplify = true;
    private int simplifyTarget = 80;

    #endregion

    #region Constructor

    /// <summary>
    /// Imports an svg file as layered curves.
    /// </summary>
    /// <param name="_swapInAssembly">True to also build a hatched mesh from the curves.</param>
    /// <param name="_noInfill">Value handed to the mesh conversion.</param>
    /// <param name="_taggedSection">True to keep the curves next to the hatched mesh.</param>
    /// <param name="_simplify">True to simplify the hatched mesh.</param>
    /// <param name="_simplifyTarget">Target used by the simplification.</param>
    public SvgFileFormat(MessageCallback _callback,
        LogCallback _log,
        string title,
        bool _swapInAssembly,
        float _noInfill,
        bool _taggedSection,
        bool _simplify,
        int _simplifyTarget
    ) : base(_callback, _log, title)
    {
        // The curves group is created here, named from the base class's file name, so parseSvg
        // only has to fill it.
        stl = new SvgFileDisplay(GetFileName());
        taggedSection = _swapInAssembly;
        noInfill = _noInfill;
        saveSection = _taggedSection;
        simplify = _simplify;
        simplifyTarget = _simplifyTarget;
        CanPromptScale = false;
        AutoArrangeEnabled = false;
    }

    #endregion

    #region private methods

    protected override void Execute()
    {
        parseSvg(GetFilePath());
    }

    void parseSvg(string file)
    {
        // XDocument.Load throws on a missing file or malformed XML, and nothing in parseSvg
        // catches it.
        var svg = XDocument.Load(file).Root;
        // Counts every parsed vertex across all groups; the total sizes the CurvesDisplay.
        int tagged = 0;
        // The bounds start at opposite extremes so the first point replaces both; if no point is
        // parsed they stay inverted, with min at float.MaxValue and max at float.MinValue.
        Vector33 minPoint = new Vector33(float.MaxValue);
        Vector33 maxPoint = new Vector33(float.MinValue);
        // Keyed by layer height and sorted in ascending order, so layers come out from lowest to
        // highest.
        var layers = new SortedDictionary<float, List<Vector2F[]>>();
        foreach (var group in svg.Elements())
        {
            // Only direct children of the root with this one element name are read; everything
            // else is skipped.
            if (!group.Name.LocalName.Equals(EncodedStringTable.LookupString(-2032620089))) continue;
            var container = new List<Vector2F[]>();

            // A group without the height attribute, or with one that doesn't parse, lands at
            // height 0 (TryParse writes 0 on failure); if the attribute appears more than once,
            // the last one wins.
            var height = 0f;

            foreach (var attr in group.Attributes())
                if (attr.Name.LocalName.Equals(EncodedStringTable.LookupString(-2032614698)))
                    float.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out height);

            foreach (var element in group.Elements())
            {
                if (element.Name.LocalName.Equals(EncodedStringTable.LookupString(-2032630561)))
                {
                    var points = element.Attribute(EncodedStringTable.LookupString(-2032620080));
                    // An element without its point attribute adds no polyline.
                    if (points == null) continue;
                    var xy = points.Value.Split(
                        new[] { EncodedStringTable.LookupString(-2032513257) },
                        StringSplitOptions.RemoveEmptyEntries);
                    var polyline = new Vector2F[xy.Length];
                    for (var p = 0; p < xy.Length; p++)
                    {
                        // Each token must be an "x,y" pair in invariant culture, for example
                        // "1.5,2" giving x 1.5 and y 2; float.Parse throws on a malformed number.
                        var x = float.Parse(xy[p].Split(',')[0], CultureInfo.InvariantCulture);
                        var y = float.Parse(xy[p].Split(',')[1], CultureInfo.InvariantCulture);
                        // Z is used only for the bounds; the polyline stores X and Y, and the
                        // height lives in the layer key.
                        var newPoint = new Vector33(x, y, height);
                        maxPoint = Vector33.Max(newPoint, maxPoint);
                        minPoint = Vector33.Min(newPoint, minPoint);
                        tagged++;
                        polyline[p].X = x;
                        polyline[p].Y = y;
                    }

                    container.Add(polyline);
                }
                else if (element.Name.LocalName.Equals(EncodedStringTable.LookupString(-2032615471)))
                {
                    var points = element.Attribute(EncodedStringTable.LookupString(-2032620507));
                    if (points == null) continue;
                    // This attribute can hold several polygons separated by a marker, and each
                    // polygon becomes its own polyline in the same layer.
                    var polyGeoms = points.Value.Split(
                        new[] { EncodedStringTable.LookupString(-2032607700) },
                        StringSplitOptions.RemoveEmptyEntries);
                    foreach (var polyGeom in polyGeoms)
                    {
                        // Two substrings are stripped from each polygon before it is split into
                        // coordinate tokens, which are then read exactly as in the first branch.
                        var xy = polyGeom.Replace(
                            EncodedStringTable.LookupString(-2032620175),
                            string.Empty).Replace(
                            EncodedStringTable.LookupString(-2032477432), string.Empty).Split(
                            new[] { EncodedStringTable.LookupString(-2032513257) },
                            StringSplitOptions.RemoveEmptyEntries);
                        var polyline = new Vector2F[xy.Length];
                        for (var p = 0; p < xy.Length; p++)
                        {
                            var x = float.Parse(xy[p].Split(',')[0], CultureInfo.InvariantCulture);
                            var y = float.Parse(xy[p].Split(',')[1], CultureInfo.InvariantCulture);
                            var newPoint = new Vector33(x, y, height);
                            maxPoint = Vector33.Max(newPoint, maxPoint);
                            minPoint = Vector33.Min(newPoint, minPoint);
                            tagged++;
                            polyline[p].X = x;
                            polyline[p].Y = y;
                        }

                        container.Add(polyline);
                    }
                }
            }

            // Groups at the same height are merged: two groups both at 0.2 give one layer holding
            // the polylines of both, in document order.
            if (layers.ContainsKey(height))
                layers[height].AddRange(container);
            else
                layers.Add(height, container);
        }

        CurvesDisplay mesh = new(tagged);
        mesh.SetLayers(layers);
        mesh.SetBounds(new(minPoint, maxPoint));
        stl.GetMeshes().Add(mesh);
        // The hatch path returns early, so the final Objects.Add below runs only when hatching is
        // off.
        if (taggedSection)
        {
            var meshxt = new MeshConverter(stl.ObjectName, mesh, true, noInfill, false);
            meshxt.Convert();
            MeshModel hatch = meshxt.GetResult();
            if (simplify)
            {
                // The cancellation callback lets the simplification stop when this import is
                // cancelled.
                var simplifier = new MeshSimplifier(null, null, new List<ObjectGroup>(), simplifyTarget, true);
                hatch = simplifier.Simplify(hatch,
                    simplifyTarget,
                    true,
                    () => this.IsCancelled);
            }
            // The hatch group is named from the curves group's name plus a suffix.
            ObjectGroup hatch_stl = new(string.Concat(stl.ObjectName, EncodedStringTable.LookupString(-2032650175)));
            hatch_stl.GetMeshes().Add(hatch);
            Objects.Add(hatch_stl);
            // The curves group is added next to the hatch only when saveSection is true; otherwise
            // only the hatch reaches Objects.
            if (saveSection)
                Objects.Add(this.stl);
            return;
        }

        // Without hatching, the curves group alone is the import result.
        Objects.Add(this.stl);
    }

    #endregion
}
