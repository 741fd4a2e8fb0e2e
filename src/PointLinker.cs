/*
 * Turns a point list into segments. First, each point is paired with its nearest remaining point.
 * Then a randomly picked group is merged with its closest other group, again and again, until one
 * group remains, and that group's segments are returned. Duplicate points are removed first. With
 * an odd count the last leftover point gets no segment, and with fewer than two points the list is
 * empty. The random pick means results can differ between runs.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PointLinker
{
    public static List<Span2> LinkPoints(List<Vector33> points)
    {
        List<Span2> lines = new List<Span2>();
        List<PointSetMerger> groups = new List<PointSetMerger>();
        // Duplicates are judged by Vector33 equality; a repeated point would otherwise pair with
        // its twin at distance 0.
        points = points.Distinct().ToList();

        // Greedy pairing: for points A, B, C and D, A takes whichever of the others is closest,
        // and the remaining two pair with each other.
        while(points.Count > 1)
        {
            Vector33 p1 = points[0];
            points.RemoveAt(0);

            float minLen = float.MaxValue;

            int sub = 0;
            int i = 0;
            foreach(Vector33 p2 in points)
            {
                float len = (p2 - p1).Length();
                if(len < minLen)
                {
                    minLen = len;
                    sub = i;
                }

                i++;
            }

            PointSetMerger group = new PointSetMerger();
            group.Points.Add(new Span2(p1, points[sub]));
            points.RemoveAt(sub);
            groups.Add(group);
        }

        while(groups.Count > 1)
        {
            int subNum = RandomUtils.RandomInt(0, groups.Count - 1);

            PointSetMerger group = groups[subNum];
            groups.RemoveAt(subNum);

            float minLen = float.MaxValue;

            int subGrp = 0;
            int i = 0;
            foreach(PointSetMerger group2 in groups)
            {
                float len = group.MinDistanceTo(group2);
                if(len < minLen)
                {
                    subGrp = i;
                    minLen = len;
                }

                i++;
            }

            PointSetMerger subgroup = groups[subGrp];
            groups.RemoveAt(subGrp);

            // The merged group goes back at the end of the list, and each pass lowers the group
            // count by one.
            group.MergeFrom(subgroup);

            groups.Add(group);
        }

        foreach(PointSetMerger group in groups)
            lines.AddRange(group.Points);

        return lines;
    }

}
