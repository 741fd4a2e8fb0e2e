/*
 * Rewrites a build layer's curves with Clipper2. In union mode all curves are merged where they
 * overlap. In Clip mode, support curves not flagged negative are merged, then the merged remaining
 * curves are subtracted from them. In the remaining mode the two groups are merged separately.
 * JoinCurves merges within groups found by a machine-type-specific grouping and ClipCurves
 * subtracts; both write results back into the lists they are given, and ProcessLayer refills the
 * layer's list from them.
 */
using System.Collections.Generic;
using System.Linq;
using FClipper2;
using FCore.pelleria;

/// <summary>
/// Support curves of a layer, either clipped or joined together.
/// </summary>
internal sealed class SupportCurveOperationCommand : CorrectionBase
{
    /// <summary>
    /// Set at construction; selects the branch ProcessLayer takes for every layer.
    /// </summary>
    private FUnionSupportCurveOperation operation;

    public SupportCurveOperationCommand(
        FUnionSupportCurveOperation operation) : base(LocalizedStrings.LocalizedText1632())
    {
        this.operation = operation;
    }

    public override void ProcessLayer(BuildLayer layer)
    {
        var curveLines = layer.GetItems();
        var z = layer.LayerIndex;
        var sw = StartTimer();
        if (operation == FUnionSupportCurveOperation.union)
        {
            JoinCurves(curveLines, z, false);
        }
        else if (operation == FUnionSupportCurveOperation.Clip)
        {
            // The group named positive holds non-support curves and negative ones; the group named
            // negative holds support curves not flagged negative.
            var positive =
                curveLines.Where(t => 
                    !t.IsSupportCurve || t.IsNegative).ToList();
            var negative = curveLines.Where(t => t.IsSupportCurve && !t.IsNegative)
                .ToList();
            JoinCurves(positive, z, false);
            JoinCurves(negative, z, false);
            ClipCurves(negative, positive);
            // The layer list is rebuilt from the processed groups, with the clipped support curves
            // first.
            curveLines.Clear();
            curveLines.AddRange(negative);
            curveLines.AddRange(positive);
        }
        else
        {
            var np = curveLines.Where(t => t.IsSupportCurve && !t.IsNegative).ToList();
            // Only this call passes forceArcUnionSoItCanClip as true, so every merged support
            // result is marked as a path.
            JoinCurves(np,
                z, true);
            var nn = curveLines.Where( t =>
                !t.IsSupportCurve || t.IsNegative).ToList();
            JoinCurves(nn, z, false);
            curveLines.Clear();
            curveLines.AddRange(np);
            curveLines.AddRange(nn);
        }

        StopTimer(sw);
    }

    private void JoinCurves(List<Chunk> toJoin, int z, bool forceArcUnionSoItCanClip)
    {
        Dictionary<int, List<Chunk>>
            dictJoinables = null;
        // Inkjet machines use their own grouping; the curves in each dictionary value are merged
        // with one another.
        if(SceneState.GetMachine().Type==MachineType.Inkjet) dictJoinables = GroupJoinablesInkjet(toJoin);
        else dictJoinables = GroupJoinables(toJoin);

        var joined = new List<Chunk>();
        Chunk itemBiggest;
        FClipper2.Clipper64 clipperObjectUnion;
        var join = new Paths64();

        bool isPath;
        Chunk item;
        foreach (var listItem in dictJoinables)
            if (listItem.Value.Count == 1)
            {
                // A lone curve that is not negative stays in toJoin untouched; a lone negative
                // curve goes to joined, and the final loop removes it from toJoin.
                if (!listItem.Value[0].IsNegative) continue;
                // Nothing to union
                joined.Add(listItem.Value[0]);
            }
            else if (listItem.Value.Count > 1)
            {
                // join arcs in overlay within z-slice level
                clipperObjectUnion = new FClipper2.Clipper64();
                // Support curves are added with ZClear and the others with ZSet, and AssignZ sets
                // Z on points created at intersections.
                clipperObjectUnion.ZCallback = ZFillCallback.AssignZ;
                foreach (var curve in listItem.Value)
                        ((ClipperBase)clipperObjectUnion).AddSubject(
                        GeometryHelpers2.ToPath64(curve.Points,
                            curve.IsSupportCurve ? ZFillCallback.ZClear : ZFillCallback.ZSet));
                join = new Paths64();
                clipperObjectUnion.Execute(ClipType.Union, FillRule.Positive, join);

                // Template for the merged chunks: a curve with IsInside true comes first, then the
                // largest area; its series, thickness, layer Z, perimeter count and tag are
                // copied, and IsNegative is set false.
                itemBiggest = listItem.Value.OrderByDescending(t => t.IsInside())
                        .ThenByDescending(t => t.GetArea())
                        .First();
                if (join.Count > 0)
                    for (var i = 0; i < join.Count; i++)
                    {
                        isPath = false;
                        var path = GeometryHelpers2.ToDoublePointsFromPath64(join[i],
                            ref isPath);
                        if (forceArcUnionSoItCanClip) isPath = true;

                        item = new Chunk(path,
                                itemBiggest.SeriesIndex,itemBiggest.Series, false, itemBiggest.Thickness,
                                isPath, itemBiggest.LayerZ, 
                                itemBiggest.GetPerimeterCount(), itemBiggest.GetTag());
                        toJoin.Add(item);
                    }

                // The group's originals are removed after its results were appended, so the merged
                // chunks replace the group in the list.
                foreach (var u in listItem.Value) toJoin.Remove(u);
            }

        foreach (var j in joined) toJoin.Remove(j);
    }

    private void ClipCurves(List<Chunk> negative, List<Chunk> positive)
    {
        // With either group empty nothing is subtracted, and both lists stay as they are.
        if (negative.Count == 0 || positive.Count == 0) return;

        var clipperun = new Clipper64
        {
            ZCallback = ZFillCallback.AssignZ
        };
        foreach (var ch in negative)
        {
            var z = ch.Points;
            ((ClipperBase)clipperun).AddSubject(
                GeometryHelpers2.ToPath64(z, ch.IsSupportCurve ? ZFillCallback.ZClear : ZFillCallback.ZSet));
        }

        foreach (var ch in positive)
        {
            var z = ch.Points;
            ((ClipperBase)clipperun).AddClip(
                GeometryHelpers2.ToPath64(z, ch.IsSupportCurve ? ZFillCallback.ZClear : ZFillCallback.ZSet));
        }

        var res = new Paths64();
        clipperun.Execute(ClipType.Difference, FillRule.Positive, res);

        // The largest chunk in the negative list serves as template; the list is then replaced by
        // the difference paths, all marked as paths whatever the conversion reports, and is left
        // empty when the clip curves cover the support curves entirely.
        var lastSeries = negative.OrderByDescending(t => t.GetArea()).First();
        negative.Clear();
        if (res.Count > 0)
            for (var i = 0; i < res.Count; i++)
            {
                var pathbool = true;
                var itemPath = new Chunk(GeometryHelpers2.ToDoublePointsFromPath64(
                        res[i], ref pathbool),
                    lastSeries.SeriesIndex,lastSeries.Series, lastSeries.IsNegative,
                    lastSeries.Thickness, true, lastSeries.LayerZ,
                    lastSeries.GetPerimeterCount(), lastSeries.GetTag());
                negative.Add(itemPath);
            }
    }
}
