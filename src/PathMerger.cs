/*
 * For every layer but the top one, finds the part of the next layer's contours that the current
 * layer does not cover and appends it to the current layer's chunk list. Do times the work and
 * passes the next layer's items. MergeLayerPaths pools both layers' chunks by group, then grows,
 * unites and shrinks the upper contours. It subtracts the current contours with Clipper and turns
 * what remains into chunks.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PathMerger : SupportCommandBase
{
    private float wallOverlap = 0.1f;
    private float hatchOverlap = 0.05f;
    /// <summary>
    /// Douglas-Peucker tolerance of 0.001, used on upper contours before integer conversion and on
    /// each result path before it becomes a chunk.
    /// </summary>
    private float epsilonClipper = 1f / 1000f;

    public PathMerger() : base(LocalizedStrings.rcc())
    {
        this.SetVisible(false);
        this.IsActive = true;
    }

    public override void CollectObjects(List<FCore.objects.ObjectGroup> stlSequence)
    {
        foreach (var i in stlSequence)
        {
        }
    }

    public override void Do(List<Chunk> volumetricStl, int layerNum, List<BuildLayer> stlSequence)
    {
        // The top layer has no layer above it, and returning here also keeps stlSequence[layerNum
        // + 1] in range.
        if (layerNum == stlSequence.Count - 1)
        {
            return;
        }
        System.Diagnostics.Stopwatch watch = this.StartTimer();
        MergeLayerPaths(volumetricStl, layerNum, stlSequence[layerNum + 1].GetItems());
        this.StopTimer(watch);
    }

    private void MergeLayerPaths(List<Chunk> volumetricStl, int layerNum, List<Chunk> stlSequence)
    {
        var geometryObjects = new List<Chunk>(volumetricStl.Count + stlSequence.Count);
        geometryObjects.AddRange(volumetricStl);
        geometryObjects.AddRange(stlSequence);

        var geometryObjectsByLayer = this.GroupByGuid(geometryObjects);
        foreach (var group in geometryObjectsByLayer)
        {
            var currentLayerVolumetricGeometryObjects = group.Value;

            if (currentLayerVolumetricGeometryObjects.Any(_a => _a.LayerIndex == layerNum + 1))
            {
                // Zero means nothing in this group covers the upper contours, so the Clipper
                // difference below is skipped.
                int overlapCount = currentLayerVolumetricGeometryObjects.Count(_a => _a.LayerIndex == layerNum);

                var divergentLines = new List<List<ClipperLib.IntPoint>>();

                foreach (var divergenceLine in currentLayerVolumetricGeometryObjects.Where(_a => _a.LayerIndex == layerNum + 1))
                {
                    var simplified = PolylineMath.SimplifyDouglasPeucker(divergenceLine.PointList, epsilonClipper);
                    divergentLines.Add(GeometryHelpers2.ToIntPoints(simplified));
                }

                divergentLines = GeometryHelpers2.OffsetPaths(divergentLines, wallOverlap, true);

                // Growing by wallOverlap, uniting and shrinking by the same distance merges upper
                // contours that touch or nearly touch, while the rest come back close to their own
                // outlines.
                var divergentLinesOutJoined = GeometryHelpers2.OffsetPaths(GeometryHelpers2.UnionPathsEvenOdd(divergentLines), -wallOverlap, true);

                var divergentLinesOut = divergentLinesOutJoined;
                if (overlapCount > 0)
                {
                    divergentLinesOut = new List<List<ClipperLib.IntPoint>>();
                    var clipper = new ClipperLib.Clipper(0);
                    clipper.AddPaths(divergentLinesOutJoined, ClipperLib.PolyType.ptSubject, true);
                    foreach (var overlapLine in currentLayerVolumetricGeometryObjects.Where(_a => _a.LayerIndex == layerNum))
                    {
                        var overlapPath = GeometryHelpers2.ToIntPoints(overlapLine.PointList);
                        clipper.AddPath(overlapPath, ClipperLib.PolyType.ptClip, true);
                    }
                    // Subject is the merged upper region and clip is every current-layer contour,
                    // so under the nonzero rule only upper area outside the current layer is kept.
                    clipper.Execute(ClipperLib.ClipType.ctDifference, divergentLinesOut, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
                }

                if (divergentLinesOut.Count > 0)
                {
                    var upperLayer = currentLayerVolumetricGeometryObjects.Where(_a => _a.LayerIndex == layerNum + 1).First();
                    // With an empty volumetricStl there is no chunk to copy height, layer index
                    // and exposure from, so the uncovered area is dropped.
                    if (volumetricStl.Count > 0)
                    {
                        var template = volumetricStl.First();
                        for (int i = 0; i < divergentLinesOut.Count; i++)
                        {
                            // The template supplies Height, LayerIndex and GetExposureValue(); the first upper contour
                            // supplies OutlineKind, ObjectId and GetGroupGuid().
                            var created = new Chunk(PolylineMath.SimplifyDouglasPeucker(GeometryHelpers2.ToDoublePoints(divergentLinesOut[i]), epsilonClipper), template.Height, upperLayer.OutlineKind, false, template.LayerIndex, true, upperLayer.ObjectId, upperLayer.GetGroupGuid(), template.GetExposureValue());
                            // Appends to the caller's list. The grouping above was built from a
                            // separate list, so chunks added here are not revisited in this call,
                            // and First() keeps returning the same template.
                            volumetricStl.Add(created);
                        }
                    }
                }
            }
        }
    }
}
