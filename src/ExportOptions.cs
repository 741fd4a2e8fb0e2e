using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FCore.fobject;
using FCore.pelleria;

/// <summary>
/// Settings of a nesting (layout) run: the models and linked copies to place, the area to fill,
/// the origin corner, spacing, rotations and packing options. The nesting panel, the command
/// line (Parse) and the support exporter fill it; NestingTask and SupportPlacer read it, partly
/// under other names (the members that only forward to another one).
/// </summary>
internal sealed class ExportOptions
{
    /// <summary>Models to place.</summary>
    public List<RenderContext> Models = new List<RenderContext>();

    /// <summary>Linked copies to place.</summary>
    public List<FLinkedCopy> Copies = new List<FLinkedCopy>();

    /// <summary>Area to fill (mm): from OffsetX, OffsetY to EndX, EndY.</summary>
    public float OffsetX;
    public float OffsetY;
    public float EndX;
    public float EndY;

    public NestOrigin NestOrigin;

    /// <summary>Gap between parts (mm).</summary>
    public float Spacing = 1f;

    /// <summary>Extra gaps between repeated patterns (mm).</summary>
    public List<float> Spacings = new List<float>();

    /// <summary>Number of rotation steps tried per part.</summary>
    public int Rotation = 7;

    /// <summary>When set, only RotationAngles are tried.</summary>
    public bool UseRotationAngles;
    public List<float> RotationAngles = new List<float>();

    public float Scale = 1f;
    public bool AutoSupport;
    public bool UseSupports;
    public bool CompactMode;
    public bool WideMode;
    public bool CustomSize;
    public bool Alternate;
    public bool FastOutline;
    public bool IncludePlatform;
    public bool TightPacking = true;
    public bool HighPrecision;
    public bool ExportOption;

    /// <summary>Nest by part outlines (NestingTask) instead of bounding boxes (SupportPlacer).</summary>
    public bool UseIrregularNesting;

    // ---- the same values under other names ----

    public List<RenderContext> Stls { get => Models; set => Models = value; }
    public List<RenderContext> Parts { get => Models; set => Models = value; }
    public List<FLinkedCopy> LinkedCopies { get => Copies; set => Copies = value; }
    public List<FLinkedCopy> LinkedCopyList { get => Copies; set => Copies = value; }
    public float AreaMinX { get => OffsetX; set => OffsetX = value; }
    public float AreaMinY { get => OffsetY; set => OffsetY = value; }
    public float AreaMaxX { get => EndX; set => EndX = value; }
    public float AreaMaxY { get => EndY; set => EndY = value; }
    public float MinX { get => OffsetX; set => OffsetX = value; }
    public float MinY { get => OffsetY; set => OffsetY = value; }
    public float MaxX { get => EndX; set => EndX = value; }
    public float MaxY { get => EndY; set => EndY = value; }
    public NestOrigin Origin { get => NestOrigin; set => NestOrigin = value; }
    public NestOrigin Corner { get => NestOrigin; set => NestOrigin = value; }
    public float Gap { get => Spacing; set => Spacing = value; }
    public int RotationSteps { get => Rotation; set => Rotation = value; }
    public bool OnlyRotationAngles { get => UseRotationAngles; set => UseRotationAngles = value; }
    public List<float> Angles { get => RotationAngles; set => RotationAngles = value; }
    public bool QuickOutline { get => FastOutline; set => FastOutline = value; }
    public bool WithPlatform { get => IncludePlatform; set => IncludePlatform = value; }
    public bool Tight { get => TightPacking; set => TightPacking = value; }
    public bool Precise { get => HighPrecision; set => HighPrecision = value; }
    public bool assz { get => ExportOption; set => ExportOption = value; }

    // ---- command line ----

    private static readonly string[] Keys =
    {
        "minx", "miny", "maxx", "maxy", "spacing", "rotations", "angles", "origin", "scale", "irregular", "tight", "precise", "platform",
    };

    /// <summary>The options the command line takes: name=value pairs.</summary>
    public string GetUsage()
    {
        return string.Join(" ", Keys.Select(k => "[" + k + "=value]"));
    }

    /// <summary>
    /// Reads name=value pairs (names above, any case); numbers use a dot. False for an unknown
    /// name or a value that does not parse.
    /// </summary>
    public bool Parse(string[] args)
    {
        foreach (string arg in args ?? new string[0])
        {
            int split = arg.IndexOf('=');
            if (split <= 0)
            {
                return false;
            }
            string key = arg.Substring(0, split).Trim().TrimStart('-').ToLowerInvariant();
            string value = arg.Substring(split + 1).Trim();
            switch (key)
            {
                case "minx": if (!TryFloat(value, out OffsetX)) return false; break;
                case "miny": if (!TryFloat(value, out OffsetY)) return false; break;
                case "maxx": if (!TryFloat(value, out EndX)) return false; break;
                case "maxy": if (!TryFloat(value, out EndY)) return false; break;
                case "spacing": if (!TryFloat(value, out Spacing)) return false; break;
                case "scale": if (!TryFloat(value, out Scale)) return false; break;
                case "rotations": if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out Rotation)) return false; break;
                case "angles":
                    RotationAngles = new List<float>();
                    foreach (string part in value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!TryFloat(part, out float angle)) return false;
                        RotationAngles.Add(angle);
                    }
                    UseRotationAngles = RotationAngles.Count > 0;
                    break;
                case "origin":
                    if (!System.Enum.TryParse(value, true, out NestOrigin)) return false;
                    break;
                case "irregular": if (!bool.TryParse(value, out UseIrregularNesting)) return false; break;
                case "tight": if (!bool.TryParse(value, out TightPacking)) return false; break;
                case "precise": if (!bool.TryParse(value, out HighPrecision)) return false; break;
                case "platform": if (!bool.TryParse(value, out IncludePlatform)) return false; break;
                default: return false;
            }
        }
        return true;
    }

    private static bool TryFloat(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
