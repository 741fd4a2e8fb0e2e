/*
 * Builds a test plate mesh when the command fires. The plate is a 50 by 16 block, 2 high, with
 * parts of its top lowered by one layer thickness. Sixteen numbers from 255 down to 15 are set in
 * text across it, and the block and text are lifted by 0.8 above a field of zig-zag strips.
 * BuildScene collects every triangle in one list, CreateSweepPaths supplies the zig-zag paths, and
 * BuildTriangleStrip sweeps a four-point profile along each path. OnChanged puts the resulting
 * FaceMesh on the undo history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class DigitLabelScene : CommandBase
{
    /// <summary>
    /// One resource string serves as code, label, tooltip and description.
    /// </summary>
    public DigitLabelScene()
       : base(ResourceStrings.GetString(1582490197))
    {
        AssignLabel(ResourceStrings.GetString(1582490197));
        AssignTooltip(ResourceStrings.GetString(1582490197));
        IsLocked(true);
        ShowOnToolbar = true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings.GetString(1582490197);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescriptionText()
    {
        return ResourceStrings.GetString(1582490197);
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        var mesh = BuildScene();
        var fstl = new RenderContext(ResourceStrings.GetString(1582490238), mesh);
        // The mesh gets a resource-string name and is added as a single undo step.
        AppSettings.UndoHistory.AddStep(new StlItemHolder(fstl), false);
    }

    public FaceMesh BuildScene()
    {
        List<Triangle> ls = new();
        float size = 50;
        float height = 2;
        var h = 16f;
        // Print profile layer thickness divided by 1000. The x = size corners and the inner top
        // points sit this much lower; index 14 sits half as much lower.
        float supportHeight = AppSettings.GetPrintProfile().LayerThickness / 1000f;
        Vector3[] dw = [
                new Vector3(0, 0, 0),
                new Vector3(size, 0, 0),
                new Vector3(size, h, 0),
                new Vector3(0, h, 0),
                new Vector3(0, 0, height),
                new Vector3(size, 0, height - supportHeight),
                new Vector3(size, h, height - supportHeight),
                new Vector3(0, h, height),
                new Vector3(size, h / 2, height - supportHeight),
                new Vector3(size / 2, h, height - supportHeight),
                new Vector3(size / 2, h / 2, height - supportHeight),
                new Vector3(size / 2, h / 2, height),
                new Vector3(size / 2, h, height),
                new Vector3(0, h / 2, height),
                new Vector3(size / 2, h / 2, height - supportHeight / 2),
                ];

        {
            // These 24 triangles close the block: bottom, sides, and a top split at the edge and
            // centre midpoints.
            ls.Add(new(dw[0], dw[3], dw[1]));
            ls.Add(new(dw[1], dw[3], dw[2]));

            ls.Add(new(dw[0], dw[1], dw[4]));
            ls.Add(new(dw[1], dw[5], dw[4]));

            ls.Add(new(dw[8], dw[5], dw[1]));
            ls.Add(new(dw[6], dw[8], dw[2]));
            ls.Add(new(dw[1], dw[2], dw[8]));

            ls.Add(new(dw[2], dw[3], dw[6]));
            ls.Add(new(dw[6], dw[3], dw[9]));
            ls.Add(new(dw[9], dw[3], dw[7]));
            ls.Add(new(dw[9], dw[7], dw[12]));
            ls.Add(new(dw[3], dw[0], dw[13]));
            ls.Add(new(dw[0], dw[4], dw[13]));
            ls.Add(new(dw[3], dw[13], dw[7]));
            ls.Add(new(dw[13], dw[4], dw[5]));

            ls.Add(new(dw[5], dw[8], dw[13]));
            ls.Add(new(dw[9], dw[10], dw[8]));
            ls.Add(new(dw[9], dw[8], dw[6]));

            ls.Add(new(dw[7], dw[13], dw[11]));
            ls.Add(new(dw[7], dw[11], dw[12]));

            ls.Add(new(dw[12], dw[11], dw[10]));

            ls.Add(new(dw[12], dw[10], dw[9]));

            ls.Add(new(dw[14], dw[8], dw[10]));
            ls.Add(new(dw[11], dw[13], dw[14]));
        }


        float paddingX = 0.01f;
        float chamferY = 0.25f;
        // Produces one label per column: i 0 to 15 gives 255, 239, and so on down to 15.
        for (int i = 0; i < 16; i++)
        {
            var numStr = (255 - i * 16).ToString();
            List<TextOutline> chars = new();
            for (int j = 0; j < numStr.Length; j++)
            {
                TextOutline glyph = new(numStr[j].ToString(), ResourceStrings.GetString(1582505178), chamferY);
                glyph.BuildFromText();
                glyph.Scale(paddingX, paddingX, paddingX);
                // The glyphs are scaled to 1% and offset by height - chamferY / 5 = 1.95.
                glyph.Offset(height - chamferY / 5);
                chars.Add(glyph);
            }
            var marginX = chars.Average(a => a.GetSize().Y);
            // Each column is 3.125 wide and starts at its centre, so i 0 gives 1.5625 and i 15
            // gives 48.4375.
            var startX = i * size / 16 + size / 32;
            var doorWidth = h * 3 / 4;
            var doorHeight = h;
            // A two-point line at that X, from Y 12 to Y 16, is handed to TextOutline.Distribute
            // together with the glyphs.
            List<Vector2> doorData = [
                    new(startX + marginX / 2, doorWidth),
                    new(startX + marginX / 2, doorHeight),
                                ];
            {
                foreach (var glyph in TextOutline.Distribute(doorData, chars))
                {
                    ls.AddRange(glyph.GetNodes());
                }
            }
        }

        const float BOTTOM_PADDING = 0.8f;
        foreach (var item in ls)
        {
            // The lift of 0.8 equals the profile's height below, so the strips lie under the
            // block.
            item.Translate(new(0, 0, BOTTOM_PADDING));
        }

        // The paths span the footprint (0,0) to (50,16), with a new path every 0.8 along X.
        var parts = CreateSweepPaths(dw[0].Xy(), dw[2].Xy(), 2, 1.5f, 0.8f);
        List<Vector3> pixel3x5 = [
                    new(0.3f, 0, 0), new(0.5f, 0, 0), new(0.8f, 0, BOTTOM_PADDING), new(0, 0, BOTTOM_PADDING),
                   ];
        foreach (var item in parts)
        {
            var _ls = BuildTriangleStrip(item, pixel3x5, true);
            ls.AddRange(_ls);
            for (int i = 0; i < pixel3x5.Count; i++)
            {
                // The reused profile is shifted 0.8 along X after each path, keeping pace with the
                // path spacing. This is needed because the sweep only moves the profile by
                // differences between path points.
                pixel3x5[i] = new(pixel3x5[i].X + BOTTOM_PADDING, pixel3x5[i].Y, pixel3x5[i].Height);
            }
        }

        return new(SKColors.Pink, ls);
    }

    public List<Triangle> BuildSegments(List<Vector3> points, float width, float height, float depth)
    {
        return [];
    }

    /// <summary>
    /// Moves the profile by each difference between consecutive path points, so the profile's own
    /// coordinates, not path[0], set where the strip starts. Each step adds two triangles per
    /// profile edge, wrapping from the last point back to the first. With closeEnds, fans from
    /// point 0 cap both ends, and the end cap's reversed order makes it face the other way. With
    /// fewer than two path points, only the start cap is built.
    /// </summary>
    public List<Triangle> BuildTriangleStrip(List<Vector3> path, List<Vector3> profile, bool closeEnds)
    {
        List<Vector3> current;
        current = profile;
        List<Vector3> next = new(current.Count);
        List<Triangle> triangles = [];
        if (closeEnds)
        {
            for (int j = 0; j < profile.Count - 2; j++)
            {
                int j1 = j + 1;
                int j2 = j + 2;
                triangles.Add(new(profile[0], profile[j1], profile[j2]));
            }
        }
        for (int i = 1; i < path.Count; i++)
        {
            var deltaPos = path[i] - path[i - 1];
            next = new(current.Count);
            for (var j = 0; j < current.Count; j++)
            {
                next.Add(current[j] + deltaPos);
            }
            for (var j = 0; j < current.Count; j++)
            {
                int j1 = (j + 1) % current.Count;
                var tr0 = new Triangle(current[j], next[j], next[j1]);
                var tr1 = new Triangle(current[j1], current[j], next[j1]);
                triangles.Add(tr0);
                triangles.Add(tr1);
            }
            current = next;
        }
        if (closeEnds)
        {
            for (int j = 0; j < next.Count - 2; j++)
            {
                int j1 = j + 1;
                int j2 = j + 2;
                triangles.Add(new(next[0], next[j2], next[j1]));
            }
        }
        return triangles;
    }

    /// <summary>
    /// For each X origin o2, stepping by chair, Y runs from width / 2 in steps of step while below
    /// max.Y, and X alternates between o2 - width / 2 and o2 + width / 2. For the call above, each
    /// path has 8 points, from Y 0.75 to Y 14.75.
    /// </summary>
    public List<List<Vector3>> CreateSweepPaths(Vector2 min, Vector2 max, float step, float width, float chair)
    {
        var _out = new List<List<Vector3>>();
        for (float o2 = min.X; o2 < max.X; o2 += chair)
        {
            var chairCounter = 0;
            float chairExtended = width / 2;
            var xs = new List<Vector3>();
            for (float s = width / 2; s < max.Y; s += step)
            {
                var x = o2 + (chairCounter % 2 == 0 ? -chairExtended : chairExtended);
                xs.Add(new Vector3(x, s, 0));
                chairCounter++;
            }
            _out.Add(xs);
        }
        return _out;
    }
}
