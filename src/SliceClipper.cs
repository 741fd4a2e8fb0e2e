/*
 * Trims a layer's chunks to the machine bounds when the slice clipping setting asks for it. The
 * dead-zone option uses the movement bounds and the platform option uses the clipping bounds, both
 * extended by the extra offset. Chunks fully outside are dropped. Chunks crossing the border are
 * replaced by their Clipper intersection with the bounds polygon. Chunks fully inside are left as
 * they are. The work is timed with the base class timer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using FCore.pelleria;
using ClipperLib;

internal sealed class SliceClipper : CorrectionBase
{
    public SliceClipper() : base("Clip layers")
    {
    }

    public override void Apply(BuildLayer state)
    {
        List<Chunk> beams = state.GetItems();
        // Any other option returns before the timer starts, leaving the chunk list unchanged.
        if(SceneState.GetSettings().SliceClipping !=
            SliceClippingOption.ClipPartsOnDeadZoneBorder
            && SceneState.GetSettings().SliceClipping !=
            SliceClippingOption.ClipPartsOnPlatformBorder)
            return;
        Stopwatch stopwatch = base.StartTimer();
        BoundingBox2 boundsToCompare = SceneState.GetMachine().GetClippingBounds();
        if(SceneState.GetSettings().SliceClipping ==
            SliceClippingOption.ClipPartsOnDeadZoneBorder)
            boundsToCompare = SceneState.GetMachine().GetMovementBounds();
        float extraOffset = SceneState.GetSettings().SliceClippingExtraOffset;
        // Passes the offset for the first two axes and zero for the third.
        boundsToCompare.Extend(extraOffset, extraOffset, 0.0f);
        ClipChunks(beams, boundsToCompare);
        base.StopTimer(stopwatch);
    }

    private void ClipChunks(List<Chunk> beams, BoundingBox2 boundsToCompare)
    {
        // Collects every chunk to take out, both those fully outside and those replaced by clipped
        // pieces; removal waits until after the loop because changing beams inside its foreach
        // would throw.
        List<Chunk> intersectingAffines = new List<Chunk>();
        List<Chunk> validAffines = new List<Chunk>();
        foreach(Chunk affBeam in beams)
        {
            // Fully outside: for example, a chunk with Max.X of 5 against a bounds minimum X of 10
            // cannot overlap.
            if(affBeam.Max.X < boundsToCompare.GetMin().X
               || affBeam.Min.X > boundsToCompare.GetMax().X
               || affBeam.Max.Y < boundsToCompare.GetMin().Y
               || affBeam.Min.Y > boundsToCompare.GetMax().Y)
            {
                intersectingAffines.Add(affBeam);
                continue;
            }

            // Reached only by overlapping chunks; any that pass this test too lie wholly inside
            // and stay in beams.
            if(affBeam.Min.X < boundsToCompare.GetMin().X ||
                affBeam.Min.Y < boundsToCompare.GetMin().Y ||
                affBeam.Max.X > boundsToCompare.GetMax().X ||
                affBeam.Max.Y > boundsToCompare.GetMax().Y)
            {
                List<List<IntPoint>> solution = new List<List<IntPoint>>();
                Clipper clipper = new Clipper();
                List<IntPoint> iPoly = GeometryHelpers2.ToIntPoints(affBeam.Outline);
                clipper.AddPath(iPoly, PolyType.ptSubject, true);
                List<IntPoint> clipPoly = GeometryHelpers2.ToIntPoints(boundsToCompare.ToPolygon());
                clipper.AddPath(clipPoly, PolyType.ptClip, true);
                clipper.Execute(ClipType.ctIntersection, solution,
                    ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
                // An empty intersection leaves nothing, so the chunk is only removed.
                if(solution.Count <= 0)
                {
                    intersectingAffines.Add(affBeam);
                    continue;
                }
                for(int j = 0; j < solution.Count; j++)
                {
                    // Each result polygon becomes its own chunk that copies the original's source,
                    // category, offset, weight, group, transform and options; inversion is
                    // reapplied after construction.
                    Chunk newAff = new Chunk(GeometryHelpers2.ToDoublePoints(solution[j]),
                        affBeam.Source, affBeam.Category,
                        false, affBeam.Offset, affBeam.Weight,
                        affBeam.Group, affBeam.GetTransform(),
                        affBeam.GetOptions());
                    if(affBeam.IsInverted())
                        newAff.Invert();
                    validAffines.Add(newAff);
                }

                intersectingAffines.Add(affBeam);
            }
        }

        foreach(Chunk affBeam in intersectingAffines) beams.Remove(affBeam);
        foreach(Chunk affBeam in validAffines) beams.Add(affBeam);
    }
}
