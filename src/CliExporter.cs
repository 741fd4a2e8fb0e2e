using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Writes slice outlines as an ASCII CLI file in the keywords the program's CLI readers take
/// (CliFileImporter): a header with the unit ("$$DIMENSION/1": 1 mm) and layer count, ended by
/// "$$ENDHEADER", then per layer "$$LAYER/z" (the layer's top) and one
/// "$$LINE2D/1,dir,n,x1,y1,...,x1,y1" per closed outline (dir 1 outer, 0 hole; the first
/// point is repeated at the end). Coordinates in mm relative to the machine origin; lines end in "\n".
/// </summary>
internal sealed class CliExporter : ExportTask
{
    private readonly List<Layer> layers;

    public CliExporter(NotifyHandler done, LogCallback log, string path, List<Layer> layers)
        : base(done, log, path, false)
    {
        this.layers = layers ?? new List<Layer>();
    }

    protected override void WriteArchive()
    {
        BeginExport();
        float originX = SceneState.GetMachine()?.OriginX ?? 0f;
        float originY = SceneState.GetMachine()?.OriginY ?? 0f;
        using (StreamWriter writer = new StreamWriter(GetPath(), false, Encoding.ASCII) { NewLine = "\n" })
        {
            Write(writer, originX, originY);
        }
        EndExport();
        completionCallback?.Invoke(false, null);
    }

    /// <summary>Writes the CLI text; exposed so the format can be written to any stream.</summary>
    public void Write(TextWriter writer, float originX, float originY)
    {
        writer.WriteLine("$$HEADERSTART");
        writer.WriteLine("$$ASCII");
        writer.WriteLine("$$UNITS/1");
        writer.WriteLine("$$VERSION/200");
        writer.WriteLine("$$LABEL/1,part1");
        writer.WriteLine("$$DIMENSION/1");
        writer.WriteLine("$$LAYERS/" + layers.Count.ToString(CultureInfo.InvariantCulture));
        writer.WriteLine("$$ENDHEADER");
        writer.WriteLine("$$GEOMETRYSTART");
        int index = 0;
        foreach (Layer layer in layers)
        {
            writer.WriteLine("$$LAYER/" + Format(layer.PositionZMm + layer.ThicknessMm / 2f));
            foreach (Contour contour in layer.GetContourList() ?? new List<Contour>())
            {
                if (contour.Points.Count == 0)
                {
                    continue;
                }
                StringBuilder line = new StringBuilder("$$LINE2D/1,");
                line.Append(contour.IsOuter() ? "1," : "0,");
                line.Append((contour.Points.Count + 1).ToString(CultureInfo.InvariantCulture));
                foreach (Point2D p in contour.Points.Concat(new[] { contour.Points[0] }))
                {
                    line.Append(',').Append(Format(p.X - originX)).Append(',').Append(Format(p.Y - originY));
                }
                writer.WriteLine(line.ToString());
            }
            GetProgressCallback()?.Invoke(LocalizedStrings.ResourceText1562(), ++index, layers.Count, string.Empty);
        }
        writer.WriteLine("$$GEOMETRYEND");
    }

    private static string Format(double value) => value.ToString("0.#####", CultureInfo.InvariantCulture);
}
