/*
 * Adds a text mesh to one selected part, either along the straight path between two picked points
 * or around the outline of the part's mesh. The interactive side starts a sketch tool, and its
 * clicks draw a helper line. The executed side parses TextShapeOptions and builds one outline per
 * character, then scales the outlines to the requested height and depth. It computes one placement
 * per letter and turns each outline into triangles in a local frame at that placement. The
 * combined mesh is then added to the part as a support part or as a coloured attached item,
 * depending on Placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[ImageAttribute(SettingsPage.Mesh, @"
With the text command you can add text to your mesh. You can click 2 points along which the text will be placed.
", 0)]
internal sealed partial class AddTextCommand : CommandBase
{
    /// <summary>
    /// Letter outlines keyed by the character alone; GetLetter reads from it before building a new
    /// outline.
    /// </summary>
    private Dictionary<string, TextOutline> Letters = new Dictionary<string, TextOutline>();

    public AddTextCommand() : base(ResourceStrings.GetString(1582520323))
    {
        ShortDescription = ResourceStrings.GetString(1582528960);

        FullDescription = ResourceStrings.GetString(1582538972);

        // The command can start with nothing selected; ExecuteWithSettings checks the selection
        // itself.
        RequiresSelection = false;

        Type = typeof(WaveGlyph);

        Functionality = ResourceStrings2.AddTextFunctionality();

        Priority = 1162;

        IsExactParamsCheck = true;
    }

    public override string Code()
    {
        return ResourceStrings2.AddTextName();
    }

    public override string Description()
    {
        return ResourceStrings2.AddTextDescription();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The sketch tool reports clicks to OnPointSelected and cancellation to OnCancelled.
        var helper = new SketchTool(ResourceStrings2.SelectTextPoints(), OnCancelled);
        helper.EnableSelection(true);
        helper.EnableVisualization(true);

        helper.SetClickHandler(OnPointSelected);
        // The interactive and waiting flags are set only if the tool actually started.
        if (AppSettings.StartTool(helper, false))
        {
            IsInteractive = true;
            IsWaitingForInput = true;

            // A node and a SupportSelectionEditor are created only when ClearToolIfNotOfType
            // returns true; the sketch tool's finish handler then releases that panel.
            if (AppHost.GetToolHost().ClearToolIfNotOfType<SupportSelectionEditor>())
            {
                ISceneNode node = AppHost.Locator.CreateNode(ResourceStrings.GetString(1582489674), false);
                SupportSelectionEditor panel = new SupportSelectionEditor(node);

                helper.SetFinishHandler(panel.Release);
                AddEntry(panel, node);
            }
        }
    }

    public void OnPointSelected(PickResult pntIn)
    {
        //mouse click event
        if (AppHost.GetToolHost().workspace.Selection.Items.Count == 1)
        {
            ItemModel canvasItem = AppHost.GetToolHost().workspace.Selection.Items[0];

            // The line is drawn only when exactly one item is selected and it shares its owner
            // with the pick; each end is pushed 0.1 along its own normal so the line sits just off
            // the surface.
            if (ReferenceEquals(canvasItem.Owner, pntIn.Owner))
            {
                AppHost.GetToolHost().workspace.DrawHelperLine(pntIn.Position + pntIn.Normal * 0.1f, canvasItem.Position + canvasItem.Normal * 0.1f, SKColors.Blue, 2f);
            }
        }
    }

    public void OnCancelled()
    {
        IsWaitingForInput = false;
    }

    public CommandResult ExecuteWithSettings(TextShapeOptions args)
    {
        // An unconfirmed selection cancels; after that exactly one object is required, and zero
        // and several objects give different console errors.
        if (!Profiler.ConfirmSelection(args.StlObjects))
        {
            return CommandResult.Cancelled;
        }

        if (args.StlObjects.Count == 0)
        {
            AppHost.SendMessageToConsole(ResourceStrings.GetString(1582489720) + args.PartId.ToString());
            return CommandResult.Error;
        }

        if (args.StlObjects.Count != 1)
        {
            AppHost.SendMessageToConsole(ResourceStrings.GetString(1582489630));
            return CommandResult.Error;
        }

        RenderContext target = args.StlObjects[0];
        Mesh textMesh = BuildText(args);
        string name = ResourceStrings2.TextLabelPrefix() + ResourceStrings.GetString(1582503020) + args.Label;

        // Placement 0 wraps the text as a SupportPart; any other value colours it with the node
        // colour and attaches it as a FolderItem. Both go through the command runner.
        if (args.Placement == 0)
        {
            SupportPart part = new SupportPart(target, textMesh, name);
            ModelCommand command = new ModelCommand(target, part);
            AppSettings.CommandRunner.Execute(command, false);
        }
        else
        {
            textMesh.SetColor(AppSettings.GetColors().NodeColor);
            FolderItem item = new FolderItem(target, textMesh, name, new FAttachedObjectSettings());
            ModelCommand command = new ModelCommand(target, item);
            AppSettings.CommandRunner.Execute(command, false);
        }

        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] a)
    {
        TextShapeOptions paramst = new TextShapeOptions();

        // A parse failure returns InvalidArguments before anything is checked or built.
        if (!paramst.Parse(a))
        {
            return CommandResult.InvalidArguments;
        }

        return ExecuteWithSettings(paramst);
    }

    public override void Commit()
    {
        TextShapeOptions paramst = new TextShapeOptions();

        // Prints the command id with one fixed substring removed, then a separator and the usage
        // text of a fresh TextShapeOptions.
        AppHost.SendMessageToConsole(GetCommandId().Replace(ResourceStrings.GetString(1582527902), string.Empty)
            + ResourceStrings.GetString(1582503020) + paramst.GetUsage());
    }

    private TextOutline GetLetter(string letter, string font)
    {
        string key = letter;
        if (Letters.ContainsKey(key))
        {
            return Letters[key];
        }
        else
        {
            // On a miss the outline is built at size 1, shifted so its centre lies on X = 0, and
            // then offset by -0.5.
            TextOutline newLetter = new TextOutline(key, font, 1f);
            newLetter.BuildFromText();
            newLetter.Translate(new Vector2(-newLetter.GetCenter().X, 0f)); // center horizontally

            newLetter.Offset(-0.5f);

            return newLetter;
        }
    }

    public Mesh BuildText(TextShapeOptions args)
    {
        RenderContext mesh = args.StlObjects[0];

        List<TextOutline> FontLetters = new List<TextOutline>();

        // Spaces become '-' before lookup; characters whose outline is not valid are dropped, so
        // they take no slot and no spacing.
        string raw = args.Label.Replace(' ', '-');

        for (int c = 0; c < raw.Length; c++)
        {
            string letter = raw[c].ToString();
            TextOutline fl = GetLetter(letter, args.FontFamily);

            if (fl.IsValid())
            {
                FontLetters.Add(fl);
            }
        }

        // right to left
        if (args.Mirror)
        {
            FontLetters.Reverse();
        }

        // With no valid letters an empty mesh is returned before any extent is computed.
        if (FontLetters.Count == 0)
        {
            return new FaceMesh(AppSettings.GetColors().NodeLineColor, new List<Triangle>());
        }

        // fullWidth is the vertical extent over all letters: highest max Y minus lowest min Y. For
        // example, letters spanning Y from -0.2 to 0.8 give 1.0.
        float fullWidth = FontLetters.Max(a => a.GetMaxPoint().Y) -
                    FontLetters.Min(a => a.GetMinPoint().Y);

        // Mirroring negates only the X scale, flipping each glyph to match the reversed order. Y
        // uses the same ratio unsigned, and Z scales by Depth. With Height 5 and an extent of 1, X
        // scales by -5 and Y by 5.
        float scalingRatio = args.Mirror ? -args.Height / fullWidth : args.Height / fullWidth;
        float heightratio = args.Height / fullWidth;
        float scRatio = args.Depth / 1f;

        foreach (TextOutline ltr in FontLetters)
        {
            ltr.Scale(scalingRatio, heightratio, scRatio);
        }

        List<Triangle> finalContours = new List<Triangle>();

        List<LetterPlacement> contoursToAdd;

        // AutoPlace follows the outline of the first mesh; otherwise letters follow the straight
        // path between the two picked points.
        if (args.AutoPlace)
        {
            contoursToAdd = GetContoursPath(mesh.GetMeshes()[0], mesh, FontLetters, args);
        }
        else
        {
            contoursToAdd = GetContours(mesh, FontLetters, args);
        }

        // Placement i is paired with letter i. Fewer placements leave trailing letters out, and
        // more placements than letters add nothing, so the mesh is empty.
        if (contoursToAdd.Count <= FontLetters.Count)
        {
            for (int i = 0; i < contoursToAdd.Count; i++)
            {
                AddContour(finalContours, FontLetters[i], contoursToAdd[i].GetNormal(), contoursToAdd[i].GetPosition(), contoursToAdd[i].GetDirection().Value);
            }
        }

        return new FaceMesh(AppSettings.GetColors().NodeLineColor, finalContours);
    }

    /// <summary>
    /// Builds a frame with up along the normal, side = up × direction and forward = side × up, so
    /// forward is the direction with its normal component removed. Each triangle is cloned, rotated
    /// into that frame and then translated to letterStart; rotating first keeps the rotation about
    /// the letter's own origin.
    /// </summary>
    private void AddContour(List<Triangle> finalContours, TextOutline letter, Vector3 letterNormal, Vector3 letterStart, Vector3 letterDirection)
    {
        Vector3 lUp = letterNormal;

        Vector3 lDirNorm = letterDirection.Normalized();

        Vector3 lSide = Vector3.Cross(lUp, lDirNorm).Normalized();

        Vector3 lForward = Vector3.Cross(lSide, lUp);

        Matrix4.CreateFromAxes(lForward.Normalized(), lSide, lUp, out Matrix4 theMatrix);
        Matrix4 translation = Matrix4.CreateTranslation(letterStart);

        TextOutline fl = letter;

        foreach (Triangle cont in fl.GetNodes())
        {
            // Cloning leaves the letter outline itself unchanged.
            Triangle contNew = cont.Clone();

            contNew.Transform(theMatrix);
            contNew.Transform(translation);

            finalContours.Add(contNew);
        }
    }

    private List<LetterPlacement> GetContours(RenderContext mesh, List<TextOutline> FontLetters, TextShapeOptions args)
    {
        List<LetterPlacement> result = new List<LetterPlacement>();

        // p1 and p2 are the picked points raised one unit along their normals; pivots are taken on
        // a line starting at p1.
        Vector3 p1 = args.Point2Primary + args.Normal1 * 1f;

        Vector3 p2 = args.Point2Secondary + args.Normal2 * 1f;

        Vector3 vectD = args.Point2Secondary - args.Point2Primary;
        Vector3 textDirection = vectD.Normalized();
        Vector3 pivotDirection = vectD.Normalized();

        // start pos and dir for first letter
        Vector3 cp = args.Point2Primary;
        Vector3 cpDir = args.Normal1;

        float lengthAll = 0;
        int i = 0;
        // The walk stops once the accumulated centre distance reaches the straight distance
        // between the points, so letters that would fall past the second point are dropped.
        while (lengthAll < (args.Point2Primary - args.Point2Secondary).Length() && i < FontLetters.Count)
        {
            TextOutline fl = FontLetters[i];

            // The first letter sits exactly on the first point with Normal1; each later letter
            // uses the point and normal computed at the end of the previous pass.
            result.Add(new LetterPlacement(cp, cpDir, textDirection, -1));

            i++;
            if (i < FontLetters.Count)
            {
                TextOutline flNext = FontLetters[i];
                // This is the centre-to-centre step: spacing plus half of each neighbour's width.
                // Widths 2 and 4 with spacing 1 advance by 4.
                lengthAll += args.Spacing + fl.GetSize().X * 0.5f + flNext.GetSize().X * 0.5f;
                Vector3 curPoint = args.Point2Primary + textDirection * lengthAll;
                // lambda is the fraction of the straight path covered, 0 at the first point and 1
                // at the second.
                float lambda = lengthAll / vectD.Length();

                Vector3 pivot = p1 + lambda * (p2 - p1).Length() * pivotDirection;

                Vector3 curPointDir = (curPoint - pivot).Normalized();

                // The ray starts 10 units behind the pivot and points through the straight-line
                // point, so it can meet the surface on either side of it.
                Ray ray = new Ray(pivot - 10f * curPointDir, curPointDir);

                cp = curPoint;
                // This is the fallback if the ray misses: the straight-line point with the two
                // normals blended by lambda.
                cpDir = ((1f - lambda) * args.Normal1 + lambda * args.Normal2).Normalized();

                List<Entity> hits = mesh.GetCollider().Intersect(ray, mesh.GetMeshes().First());

                if (hits.Count > 0)
                {
                    // The nearest hit replaces both the position and the normal, the latter with
                    // that face's normal.
                    Entity hit = hits.OrderBy(h => h.GetDistance()).First();

                    cpDir = mesh.GetMeshes().First().GetFaceNormal(hit.FaceIndex);
                    cp = hit.GetPoint();
                }
            }
        }

        return result;
    }

    private List<LetterPlacement> GetContoursPath(Mesh ctr, RenderContext mesh, List<TextOutline> FontLetters, TextShapeOptions args)
    {
        List<LetterPlacement> results = new List<LetterPlacement>();

        // Bounds and normals are refreshed before the mesh is handed to the timeline.
        ctr.UpdateBounds();
        ctr.UpdateNormals();

        var max = FontLetters.Max(a => a.GetSize().Y);

        var aditionalSpaceBetweenChars = args.Spacing;

        // assume that we have 1 contour
        try
        {
            // A timeline with a single batch item derived from the tallest letter, and a cancel
            // check that never cancels, supplies the contours of its first channel.
            TimelineBuilder cut = new TimelineBuilder(new List<BatchItem>() { new BatchItem(max, 0.5f * max, 0) }, false);

            cut.CancelCheck = () => false;

            cut.AddEntry(mesh.Id, Guid.Empty, ctr);

            cut.BuildTimeline(0f);

            List<Contour> list2 = cut.Channels[0].GetContours();

            foreach (var a in list2)
            {
                a.Simplify();
            }

            // approximation
            list2 = list2.OrderByDescending(a => a.GetArea()).ToList();

            // The largest-area contour becomes the path. An empty list makes list2[0] throw, which
            // the catch turns into an empty result.
            var first = list2[0];
            var zlayer = first.Points;
            var second = (float)first.Z;

            List<float> xs = new List<float>();

            float px = 0;
            // xs holds each letter's centre as a distance along the path: half the first width,
            // then spacing plus half widths. Widths 2 and 4 with spacing 1 give 1 and 5.
            for (int i = 0; i < FontLetters.Count; i++)
            {
                if (i == 0)
                {
                    px = FontLetters[i].GetSize().X / 2f;
                }
                else
                {
                    px += aditionalSpaceBetweenChars + FontLetters[i - 1].GetSize().X * 0.5f + FontLetters[i].GetSize().X * 0.5f;
                }

                xs.Add(px);
            }

            var local = 0.0f;

            // Walks the closed polygon, with the modulo joining the last point back to the first,
            // while local tracks the distance already covered.
            for (int c = 0; c < zlayer.Count; c++)
            {
                var nxt = (c + 1) % zlayer.Count;
                var p1 = new Vector3(GeometryExtensions.ToVector2f(zlayer[c]), second);
                var p2 = new Vector3(GeometryExtensions.ToVector2f(zlayer[nxt]), second);

                var len = (p2 - p1).Length();

                var v2 = (p2 - p1).Normalized();

                foreach (float x in xs)
                {
                    // A centre inside this segment is placed at the interpolated point. Its
                    // direction runs along the segment, and its normal is that direction turned a
                    // quarter turn in the XY plane. A centre exactly on a shared end matches two
                    // segments, and centres beyond the perimeter match none.
                    if (x >= local && x <= local + len)
                    {
                        var x2 = x - local;
                        var pntToAdd = p1 + v2 * x2;

                        var v3 = new Vector3(v2.Y, -v2.X, 0f);

                        var v4 = v3.Normalized();

                        results.Add(new LetterPlacement(pntToAdd, v4, v2, -1));
                    }
                }

                local += len;
            }
        }
        catch (Exception)
        {
        }

        // After any exception, the placements gathered before it are returned.
        return results;
    }
}
