using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Options of the text command: the model to write on, the text, font, size and spacing, the
/// start and end points (with surface normals) of the text line, and whether the letters become
/// part of the model or an attached object. ParseArguments reads them from name=value pairs.
/// </summary>
internal sealed partial class WorkspaceJob
{
    public enum eDestinationType
    {
        OnCurrentObject,
        AsAttachedObject,
    }

    public List<ObjectGroup> SelectedObjects = new List<ObjectGroup>();
    public System.Guid ObjectId;
    public string NodeText = string.Empty;
    public string FontName = "Arial";
    public eDestinationType DestinationType = eDestinationType.OnCurrentObject;
    public bool Flip;
    public bool FollowOutline;
    public float MaxHeight = 5f;
    public float Spacing = 0.1f;
    public float LetterSpacing = 0.5f;
    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public Vector3 StartNormal;
    public Vector3 EndNormal;

    /// <summary>Place the text automatically (on the model's label spot) instead of between the points.</summary>
    public bool AutoPlace;

    /// <summary>The text (NodeText).</summary>
    public string LabelText
    {
        get => NodeText;
        set => NodeText = value;
    }

    /// <summary>The models to write on (SelectedObjects).</summary>
    public List<ObjectGroup> TargetObjects
    {
        get => SelectedObjects;
        set => SelectedObjects = value;
    }

    /// <summary>
    /// Reads name=value pairs: objectid, text, font, destination, flip, followoutline, maxheight,
    /// spacing, letterspacing, start, end, startnormal, endnormal (vectors as x,y,z with dots).
    /// The model with objectid becomes the selection. False for an unknown name or a bad value.
    /// </summary>
    public bool ParseArguments(string[] args)
    {
        foreach (string arg in args ?? new string[0])
        {
            int split = arg.IndexOf('=');
            if (split <= 0)
            {
                return false;
            }
            string key = arg.Substring(0, split).Trim().TrimStart('-').ToLowerInvariant();
            string value = arg.Substring(split + 1).Trim().Trim('"');
            bool ok = true;
            switch (key)
            {
                case "objectid": ok = System.Guid.TryParse(value, out ObjectId); break;
                case "text": NodeText = value; break;
                case "font": FontName = value; break;
                case "destination": ok = System.Enum.TryParse(value, true, out DestinationType); break;
                case "flip": ok = bool.TryParse(value, out Flip); break;
                case "followoutline": ok = bool.TryParse(value, out FollowOutline); break;
                case "maxheight": ok = TryFloat(value, out MaxHeight); break;
                case "spacing": ok = TryFloat(value, out Spacing); break;
                case "letterspacing": ok = TryFloat(value, out LetterSpacing); break;
                case "start": ok = TryVector(value, out StartPoint); break;
                case "end": ok = TryVector(value, out EndPoint); break;
                case "startnormal": ok = TryVector(value, out StartNormal); break;
                case "endnormal": ok = TryVector(value, out EndNormal); break;
                default: ok = false; break;
            }
            if (!ok)
            {
                return false;
            }
        }
        SelectedObjects = SceneState.stlObjects.Where(o => o.Id == ObjectId).ToList();
        return true;
    }

    /// <summary>The options as name=value pairs, as ParseArguments reads them.</summary>
    public string ToFastString()
    {
        return string.Join(" ", new[]
        {
            "objectid=" + ObjectId,
            "text=\"" + NodeText + "\"",
            "font=\"" + FontName + "\"",
            "destination=" + DestinationType,
            "flip=" + Flip,
            "followoutline=" + FollowOutline,
            "maxheight=" + MaxHeight.ToString(CultureInfo.InvariantCulture),
            "spacing=" + Spacing.ToString(CultureInfo.InvariantCulture),
            "letterspacing=" + LetterSpacing.ToString(CultureInfo.InvariantCulture),
            "start=" + Format(StartPoint),
            "end=" + Format(EndPoint),
            "startnormal=" + Format(StartNormal),
            "endnormal=" + Format(EndNormal),
        });
    }

    private static string Format(Vector3 v) =>
        v.X.ToString(CultureInfo.InvariantCulture) + "," + v.Y.ToString(CultureInfo.InvariantCulture) + "," + v.Z.ToString(CultureInfo.InvariantCulture);

    private static bool TryFloat(string text, out float value) =>
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    private static bool TryVector(string text, out Vector3 value)
    {
        value = default(Vector3);
        string[] parts = text.Split(',');
        if (parts.Length != 3 || !TryFloat(parts[0], out float x) || !TryFloat(parts[1], out float y) || !TryFloat(parts[2], out float z))
        {
            return false;
        }
        value = new Vector3(x, y, z);
        return true;
    }
}
