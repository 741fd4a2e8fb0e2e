/*
 * Pairs each main column with at most one nearby column and fills their shared height band with
 * crossing diagonal braces. ArrangeLabels runs every Main line through PlaceLabelPair while
 * holding shared static state: the grid used for collision tests and a set of already-braced
 * pairs, so a pair is filled from only one side. PlaceLabelPair picks a partner by distance, tile
 * cell and height overlap, then spaces brace pairs along the overlap, using ComputeLeaderLength as
 * the height one diagonal spans. AddBracePair creates the BraceElement entries and drops any that
 * the grid reports as intersecting.
 */
using System;
using System.Collections.Generic;
using static System.Math;

/// <summary>
/// Spreads diagonal braces between neighbouring support lines whose EndKind is Main (the columns).
/// </summary>
internal static class LabelLayout
{
    /// <summary>
    /// Set only during ArrangeLabels; while it is null, AddBracePair does no collision tests.
    /// </summary>
    private static VoxelSdfGrid activeGrid = null;
    /// <summary>
    /// Each key is a line's Id, a separator string from the table, and the other line's ToString();
    /// keys are stored in both directions once a pair gets braces.
    /// </summary>
    private static HashSet<string> handledPairs = new HashSet<string>();
    /// <summary>
    /// When false, as in a direct PlaceLabelPair call, pairs are neither filtered nor recorded.
    /// </summary>
    private static bool trackPairs = false;

    public static void ArrangeLabels(List<NodeLine> lines, List<BraceElement> braces, VoxelSdfGrid grid, TileGrid tiles)
    {
        LabelLayout.handledPairs.Clear();
        LabelLayout.trackPairs = true;
        LabelLayout.activeGrid = grid;
        foreach (NodeLine line in lines)
        {
            if (line.EndKind == EndKind.Main)
            {
                LabelLayout.PlaceLabelPair(line, lines, braces, null, null, null, null, null, grid, tiles);
            }
        }
        LabelLayout.activeGrid = null;
        LabelLayout.trackPairs = false;
        LabelLayout.handledPairs.Clear();
    }

    public static void PlaceLabelPair(NodeLine line, List<NodeLine> lines, List<BraceElement> braces, float? criticalAngle, float? minHeight, float? braceSize, float? braceWidth, float? maxDistance, VoxelSdfGrid grid, TileGrid tiles)
    {
        if (line.EndKind != EndKind.Main)
            return;

        if (lines.Count == 0)
            return;

        // Any null tuning argument falls back to a default taken from the current support profile
        // or derived from this line's sizes.
        if (!criticalAngle.HasValue)
            criticalAngle = SceneState.GetSupportProfile().CriticalAngle;
        if (!minHeight.HasValue)
            minHeight = (float)(5.0f);

        // Example: sizes 2 and 1.5 give gap 1.5, braceWidth 0.9, braceSize 2.25 and maxDistance
        // 22.5.
        float gap = Min(line.StartSize, line.EndSize);

        if (!braceWidth.HasValue)
            braceWidth = gap * 0.6f;
        if (!braceSize.HasValue)
            braceSize = braceWidth.Value * 2.5f;
        if (!maxDistance.HasValue)
            maxDistance = 10 * braceSize.Value;

        float lowHeight, highHeight;

        // Example: a line spanning Z 0 to 20 with minHeight 5 and braceSize 2.25 gets the band 5
        // to 18.875.
        LabelLayout.GetHeightRange(line, minHeight.Value, braceSize.Value, out lowHeight, out highHeight);

        float maxDistanceSquared = maxDistance.Value * maxDistance.Value;
        if (lowHeight > highHeight)
            return;

        int bestIndex = -1;
        float bestDistanceSquared = float.MaxValue;
        int bestCount = 0;
        // index tracks the position in lines so the chosen partner can be read back after the
        // loop.
        int index = -1;

        float otherLow = 0.0f;
        float otherHigh = 0.0f;

        float overlapLow = 0.0f;
        float overlapHigh = 0.0f;
        float overlap = 0.0f;
        float bestHigh = 0.0f;
        float bestLow = 0.0f;

        float spacing;
        int count;

        Vector2 position = line.StartNode.NodePosition.Xy();

        Vector2 otherPosition;

        foreach (NodeLine other in lines)
        {
            index++;
            if (other.EndKind == EndKind.Main && other != line)
            {
                // Skips partners that were already braced from the other side during
                // ArrangeLabels.
                if (!LabelLayout.trackPairs || !LabelLayout.handledPairs.Contains(line.Id.ToString() + EncodedStringTable.LookupString(-2032505036) + other.ToString()))
                {
                    otherPosition = other.StartNode.NodePosition.Xy();
                    float distanceSquared = (position - otherPosition).LengthSquared();
                    if (distanceSquared > maxDistanceSquared)
                        continue;
                    // Columns closer than the smaller end size of this line are too close to
                    // brace.
                    if (distanceSquared < gap * gap)
                        continue;
                    // With more than one tile cell, only partners in the same cell as this line
                    // qualify.
                    if (tiles != null && tiles.cells.Count > 1)
                    {
                        if (!tiles.SameCell(ref position, ref otherPosition))
                        {
                            continue;
                        }
                    }
                    // Only candidates nearer than the current best are examined, and among those
                    // one with at least as many braces wins, so a tie goes to the nearer column.
                    if (distanceSquared < bestDistanceSquared)
                    {
                        LabelLayout.GetHeightRange(other, minHeight.Value, braceSize.Value, out otherLow, out otherHigh);
                        LabelLayout.ComputeOverlap(lowHeight, highHeight, otherLow, otherHigh, out overlapLow, out overlapHigh, out overlap);
                        // Disjoint bands give a negative overlap; a zero overlap gets past this
                        // check but is dropped when count comes out as 0.
                        if (overlap < 0.0f)
                        {
                            continue;
                        }
                        // Each brace pair needs a height span of spacing, so count is how many fit
                        // in the overlap; for example, overlap 50 and spacing 10 give 5.
                        spacing = LabelLayout.ComputeLeaderLength(distanceSquared, criticalAngle.Value);
                        count = (int)(overlap / spacing);
                        if (count == 0)
                            continue;
                        if (count >= bestCount)
                        {
                            bestCount = count;
                            bestIndex = index;
                            bestDistanceSquared = distanceSquared;
                            bestLow = overlapLow;
                            bestHigh = overlapHigh;
                        }
                    }
                }
            }
        }

        if (bestIndex == -1)
            return;

        NodeLine partner = lines[bestIndex];

        // Recomputed for the chosen partner, since the spacing left over from the loop may belong
        // to a different candidate.
        spacing = LabelLayout.ComputeLeaderLength(bestDistanceSquared, criticalAngle.Value);

        // placed is passed by reference to every AddBracePair call, so close columns alternate
        // diagonal direction and the pair is recorded only if something was added.
        int placed = 0;

        switch (bestCount)
        {
            case 1:
                // A single pair is centred in the overlap; for example, band 10 to 25 with spacing
                // 10 uses 12.5 to 22.5.
                float middle = 0.5f * (bestLow + bestHigh);
                bestLow = middle - 0.5f * spacing;
                bestHigh = middle + 0.5f * spacing;
                LabelLayout.AddBracePair(braces, line, bestLow, partner, bestHigh, braceSize.Value, braceWidth.Value, bestDistanceSquared, ref placed);
                break;

            default:

                // With two or more, one pair sits at the bottom of the band and one at the top,
                // with inner pairs spread evenly between them.
                LabelLayout.AddBracePair(braces, line, bestLow, partner, bestLow + spacing, braceSize.Value, braceWidth.Value, bestDistanceSquared, ref placed);

                float remaining = bestHigh - bestLow - 2 * spacing;

                // At most one inner pair fits per 2 × spacing of what is left, and step is the
                // equal gap around the inner pairs. Example: overlap 50 and spacing 10 give
                // remaining 30, innerCount 1 and step 10, so pairs start 0, 20 and 40 above
                // bestLow.
                int innerCount = (int)(remaining / (spacing * 2.0f));

                float innerLength = innerCount * spacing;

                float step = (remaining - innerLength) / (innerCount + 1);

                if (innerCount > 0)
                {
                    float start = bestLow + spacing + step;

                    for (int i = 0; i < innerCount; i++)
                    {
                        LabelLayout.AddBracePair(braces, line, start, partner, start + spacing, braceSize.Value, braceWidth.Value, bestDistanceSquared, ref placed);

                        start = start + step + spacing;
                    }
                }

                LabelLayout.AddBracePair(braces, line, bestHigh - spacing, partner, bestHigh, braceSize.Value, braceWidth.Value, bestDistanceSquared, ref placed);

                break;
        }

        if (LabelLayout.trackPairs && placed > 0)
        {
            // Recording both directions stops the partner's own turn in ArrangeLabels from bracing
            // the same pair again.
            LabelLayout.handledPairs.Add(line.Id.ToString() + EncodedStringTable.LookupString(-2032505036) + partner.ToString());
            LabelLayout.handledPairs.Add(partner.Id.ToString() + EncodedStringTable.LookupString(-2032505036) + line.ToString());
        }
    }

    /// <summary>
    /// Adds up to two crossing diagonals between two columns over one height span: a rising one
    /// from first at lowHeight to second at highHeight, and a falling one the other way. count is
    /// the running total of braces placed for this pair of columns.
    /// </summary>
    private static void AddBracePair(List<BraceElement> braces, NodeLine first, float lowHeight, NodeLine second, float highHeight, float braceSize, float braceWidth, float distanceSquared, ref int count)
    {
        float sizeSum = first.StartSize + first.EndSize + second.StartSize + second.EndSize;

        bool skipRising = false;
        bool skipFalling = false;

        // When the columns are closer than the sum of their four end sizes, only one diagonal is
        // added, chosen by count parity: even adds the rising one, odd adds the falling one.
        if (distanceSquared < sizeSum * sizeSum)
        {
            if (count % 2 == 1)
            {
                skipRising = true;
            }
            else
                skipFalling = true;
        }

        if (!skipRising)
        {
            if (LabelLayout.activeGrid != null)
            {
                Vector33 from = new Vector33(first.StartNode.NodePosition.Xy(), lowHeight);
                Vector33 to = new Vector33(second.StartNode.NodePosition.Xy(), highHeight);
                // The test radius is 0.5 × braceWidth / 0.6, which with the default braceWidth of
                // 0.6 × gap equals half the gap.
                skipRising = LabelLayout.activeGrid.IntersectSegment(ref from, ref to, 0.5f * braceWidth / 0.6f, null);
            }
            if (!skipRising)
            {
                // Heights become positions along each line through GetPositionRatio.
                braces.Add(new BraceElement(first, first.GetPositionRatio(lowHeight), second, second.GetPositionRatio(highHeight), braceSize, braceWidth, ConnectionKind.Diagonal));
                count++;
            }
        }
        if (!skipFalling)
        {
            if (LabelLayout.activeGrid != null)
            {
                Vector33 from = new Vector33(first.StartNode.NodePosition.Xy(), highHeight);
                Vector33 to = new Vector33(second.StartNode.NodePosition.Xy(), lowHeight);

                // A blocked falling diagonal ends the call, which here is the same as skipping it,
                // since nothing follows.
                if (LabelLayout.activeGrid.IntersectSegment(ref from, ref to, 0.5f * braceWidth / 0.6f, null))
                {
                    return;
                }
            }

            braces.Add(new BraceElement(first, first.GetPositionRatio(highHeight), second, second.GetPositionRatio(lowHeight), braceSize, braceWidth, ConnectionKind.Diagonal));
            count++;
        }
    }

    /// <summary>
    /// Returns the height a diagonal rises over a horizontal distance at the given angle, which is
    /// raised to at least 45°. Example: distanceSquared 100 with angle 30 uses 45° and tan 1,
    /// giving 10; angle 60 gives about 17.32.
    /// </summary>
    public static float ComputeLeaderLength(float distanceSquared, float criticalAngle)
    {
        float angle = Math.Max(45.0f, criticalAngle);

        return (float)(Math.Sqrt(distanceSquared) * Math.Tan(MathUtil.DegToRadFactor * angle));
    }

    /// <summary>
    /// Intersection of two height bands; overlap is negative when the bands do not meet.
    /// </summary>
    private static void ComputeOverlap(float firstLow, float firstHigh, float secondLow, float secondHigh, out float overlapLow, out float overlapHigh, out float overlap)
    {
        overlapLow = Math.Max(firstLow, secondLow);
        overlapHigh = Math.Min(firstHigh, secondHigh);
        overlap = overlapHigh - overlapLow;
    }

    /// <summary>
    /// Band where brace ends can sit: from the lower end Z, raised to at least minHeight and half a
    /// brace, up to the higher end Z minus half a brace. On a line too short for that, low is
    /// pulled down to high, leaving an empty band.
    /// </summary>
    private static void GetHeightRange(NodeLine line, float minHeight, float braceSize, out float low, out float high)
    {
        low = Math.Min(line.StartNode.NodePosition.Z, line.EndNode.NodePosition.Z);
        if (low < minHeight)
        {
            low = minHeight;
        }
        if (low < 0.5f * braceSize)
        {
            low = 0.5f * braceSize;
        }
        high = Max(line.StartNode.NodePosition.Z, line.EndNode.NodePosition.Z) - 0.5f * braceSize;
        if (low > high)
        {
            low = high;
        }
    }
}
