using System.Collections.Generic;
using System.IO;

internal sealed partial class LayerSlice
{
    /// <summary>
    /// Writes one closed contour: the label line (when given), a travel move to the first point,
    /// then extruding moves through the other points and back to the first.
    /// </summary>
    private void WriteContour(StreamWriter writer, List<DoublePoint> contour, string label)
    {
        if (contour == null || contour.Count == 0)
        {
            return;
        }
        if (label != null)
        {
            writer.WriteLine(label);
        }
        WritePoint(writer, contour[0], false, SceneState.offsetY);
        for (int i = 1; i < contour.Count; i++)
        {
            WritePoint(writer, contour[i], true, SceneState.offsetY);
        }
        if (contour.Count > 1)
        {
            WritePoint(writer, contour[0], true, SceneState.offsetY);
        }
    }
}
