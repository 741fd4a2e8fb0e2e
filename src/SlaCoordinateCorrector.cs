/*
 * Shifts SLA contour points by offsets read from two per-axis tables. The constructor turns
 * correction on only when both machine flags are set and the machine type is SLA; only then does
 * it parse the X and Y tables. CorrectLayer adds the offsets to every point of every chunk in
 * place, and ParseCorrectionTable turns text into a list of points sorted by X.
 */
using FCore.pelleria;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class SlaCoordinateCorrector : CorrectionBase
{
    private bool enabled;
    private List<DoublePoint> correctionX;
    private List<DoublePoint> correctionY;
    public SlaCoordinateCorrector(Machine machine) : base(LocalizedStrings.LocalizedText037())
    {
        // If any condition fails, the tables stay null and CorrectLayer returns before touching
        // points.
        if (machine.SlaCoordinateCorrection && machine.SectionSlaCoordinateCorrection && machine.Type == MachineType.SLA)
        {
            enabled = true;
            correctionX = ParseCorrectionTable(machine.SlaCoordinateCorrectionX);
            correctionY = ParseCorrectionTable(machine.SlaCoordinateCorrectionY);
        }
    }
    public override void CorrectLayer(BuildLayer layer)
    {
        int i;
        List<Chunk> chunks = layer.GetItems();
        if (!enabled)
        {
            return;
        }
        var stopwatch = StartTimer();
        foreach (Chunk chunk in chunks)
        {
            for (i = 0; i < chunk.PointList.Count; i++)
            {
                // The X offset depends only on the point's X and the Y offset only on its Y; for
                // example, if the tables yield 0.1 at X=10 and -0.05 at Y=20, the point (10, 20)
                // becomes (10.1, 19.95).
                double offsetX = GeometryHelpers2.InterpolateY(correctionX, chunk.PointList[i].X);
                double offsetY = GeometryHelpers2.InterpolateY(correctionY, chunk.PointList[i].Y);
                chunk.PointList[i] += new DoublePoint(offsetX, offsetY);
            }
        }
        StopTimer(stopwatch);
    }
    public static List<DoublePoint> ParseCorrectionTable(string table)
    {
        List<DoublePoint> list = new List<DoublePoint>();
        if (string.IsNullOrEmpty(table))
        {
            return list;
        }
        using (StringReader stringReader = new StringReader(table))
        {
            while (stringReader.ReadLine() is { } line)
            {
                // Each line is cleaned with the stored regex pattern and split on single spaces;
                // lines with fewer than two fields are skipped.
                string[] array = Regex.Replace(line, EncodedStringTable.LookupString(-2032504606), string.Empty).Split(' ');
                if (array.Length <= 1)
                {
                    continue;
                }
                double result = 0.0;
                double result2 = 0.0;
                // Both of the first two fields must parse, in the current culture, or the line is
                // dropped; any further fields are ignored.
                if (double.TryParse(array[0], out result) && double.TryParse(array[1], out result2))
                {
                    list.Add(new DoublePoint(result, result2));
                }
            }
        }
        // The points are sorted by position, so lines "5 0.2" and "1 0.1" give (1, 0.1) then (5,
        // 0.2); null or empty text gives an empty list.
        return list.OrderBy((DoublePoint point) => point.X).ToList();
    }
}
