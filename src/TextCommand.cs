/*
 * Builds a mesh of letter triangles from text and attaches it to a single selected object, either
 * through the interactive tool or from script arguments. OnChanged installs a pick tool with a
 * preview line and a FormText whose Confirm is bound to Enter. Run parses arguments into a
 * WorkspaceJob and calls ExecuteWith, which checks the selection, calls BuildTextShape and
 * executes the result through the undo history. BuildTextShape gets one glyph per character,
 * scales the glyphs to MaxHeight, asks Getclippings or GetClippingsMirror for a position, normal
 * and direction per letter, and lets AddGlyphTriangles rotate and move copies of each glyph's
 * triangles there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using FCore.objects;

[ToolbarHint(CommandCategory.Mesh, "\r\nWith the text command you can add text to your mesh. You can click 2 points along which the text will be placed.\r\n", 0)]
sealed class TextCommand : ElementBase2
{
    /// <summary>
    /// Cache of built glyphs, keyed by the single-character string alone; the font name is not part
    /// of the key.
    /// </summary>
    private Dictionary<string, Glyph> FONTS = new Dictionary<string, Glyph>();

    public TextCommand() : base("text")
    {
        SetCategory("Create text along a curve");
        SetDescription("Used to create text with the reliefs available currently in the software.");
        SetCompressed(false);
        SetElementType(typeof(WaveGlyph));
        SetHelpText(LocalizedStrings.ResourceText109());
        Priority = 1162;
        SetPreview(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.TextCommandCaption();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.TextCommandDescription();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The tool starts enabled and paused; its message action draws a preview while the user
        // picks the second point.
        ActionToggle controlSettings = new ActionToggle(LocalizedStrings.TextPlacementCaption(), OnCancel);
        controlSettings.SetIsEnabled(true);
        controlSettings.SetIsPaused(true);
        controlSettings.SetMessageAction(delegate (ItemSlot slot)
        {
            // Preview dot after the first click.
            if (AppStartup.GetMainWindow().lza.grid3D.Tips.Count == 1)
            {
                // A blue line is drawn only when exactly one point has been picked and the pointer
                // is on the same item. Each end of the line is moved 0.1 along the slot's
                // destination vector and along the tip's alignment.
                HelperTip selectedPoint = AppStartup.GetMainWindow().lza.grid3D.Tips[0];
                if (ReferenceEquals(selectedPoint.Target, slot.Item))
                {
                    AppStartup.GetMainWindow().lza.AddNodeLine(slot.Source + slot.Destination * 0.1f,
                        selectedPoint.Position + selectedPoint.Alignment * 0.1f,
                        SKColors.Blue,
                        2f);
                }
            }
        });

        // The form is only built when the tool was accepted and the main window reports a FormText
        // reference; the form's Confirm then becomes the Enter action.
        if (SceneState.SetTool(controlSettings, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            if (AppStartup.GetMainWindow().FormReferenceExists<FormText>())
            {
                var container = AppStartup.dialogFactory.CreateSplitContainer(EncodedStringTable.LookupString(-2032632773), false);
                var ncf = new FormText(container);
                controlSettings.SetEnterAction(ncf.Confirm);
                PlaceElement(ncf, container);
            }
        }
    }

    public void OnCancel()
    {
        // Undoes the read-only state set when the tool was placed; the hidden state is left as it
        // is.
        SetReadOnly(false);
    }

    public CommandResult ExecuteWith(WorkspaceJob a)
    {
        // The confirmation runs before the count checks, so a rejected selection returns Cancelled
        // even when the count is wrong.
        if (!SelectionHelper.ConfirmAndQueueItems(a.SelectedObjects))
        {
            return CommandResult.Cancelled;
        }

        if (a.SelectedObjects.Count == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032632823) + a.ObjectId.ToString());
            return CommandResult.Cancelled;
        }

        // Exactly one object is required; the text mesh is built from SelectedObjects[0] and
        // attached to it.
        if (a.SelectedObjects.Count != 1)
        {
            AppStartup.LogConsole("Creating text is only possible when selecting one node, as the edit is done locally on that node. So this command can not be applied to multiple objects.");
            return CommandResult.Error;
        }

        var mesh = a.SelectedObjects[0];
        var layer = BuildTextShape(a);

        var generatedPath = LocalizedStrings.LocalizedText3073() + " " + a.NodeText;

        // On the current object the text becomes a BasicMeshObject; otherwise it is recoloured
        // with the node colour and attached as a BasicMeshHoleSupport. Both are executed through
        // undoHistory.
        if (a.DestinationType == WorkspaceJob.eDestinationType.OnCurrentObject)
        {
            var iv = new BasicMeshObject(mesh, layer, generatedPath);
            var al = new ObjectTracker(mesh, iv);
            SceneState.undoHistory.InvokeActionToExecute(al, false);
        }
        else
        {
            layer.SetVisibleColor(SceneState.GetSettings().NodeColor);
            var ti = new BasicMeshHoleSupport(mesh, layer, generatedPath, new FAttachedObjectSettings());
            var al = new ObjectTracker(mesh, ti);
            SceneState.undoHistory.InvokeActionToExecute(al, false);
        }

        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] a)
    {
        var scriptSettings = new WorkspaceJob();
        // Arguments fill a fresh WorkspaceJob; a parse failure returns InvalidArguments before any
        // selection check.
        if (!scriptSettings.ParseArguments(a))
        {
            return CommandResult.InvalidArguments;
        }

        return ExecuteWith(scriptSettings);
    }

    public override void Save()
    {
        var fn = new WorkspaceJob();
        // Logs the command name without spaces, followed by the argument string of a default
        // WorkspaceJob rather than of the last run.
        AppStartup.LogConsole(GetName().Replace(" ", string.Empty) + " " + fn.ToFastString());
    }

    private Glyph GetCurentFont(string name, string fontName)
    {
        if (FONTS.ContainsKey(name))
        {
            return FONTS[name];
        }
        // A new glyph is built at size 1, moved so that its origin's X is zero, and then given
        // ShiftVertical(-0.5f).
        var f = new Glyph(name, fontName, 1f);
        f.Build();
        f.Offset(new Vector22(-f.GetOrigin().X, 0f));
        f.ShiftVertical(-0.5f);
        return f;
    }

    public MeshModel BuildTextShape(WorkspaceJob d)
    {
        var a = d.SelectedObjects[0];

        var allLetters = new List<Glyph>();

        // Spaces become '-' before lookup. Characters whose glyph has no content are dropped, so
        // letter indexes below no longer match text positions.
        var textData = d.NodeText.Replace(' ', '-');
        for (var i = 0; i < textData.Length; i++)
        {
            var currentLetter = textData[i].ToString();

            var glyph = GetCurentFont(currentLetter, d.FontName);

            if (glyph.HasContent())
            {
                allLetters.Add(glyph);
            }
        }

        //flip result horizontally
        if (d.Flip)
            allLetters.Reverse();

        // If no glyph has content, allLetters is empty and Max throws InvalidOperationException.
        var maxY = allLetters.Max(r => r.GetTopRight().Y);
        var minY = allLetters.Min(r => r.GetBottomLeft().Y);
        var totalHeightOfAllTextBitmaps = maxY - minY;

        // The scale maps the combined glyph height to MaxHeight. Glyphs spanning -0.5 to 0.5 with
        // MaxHeight 10 give 10, or -10 when flipped; the position factor stays positive either
        // way, and spacing is doubled.
        var relativeHeightSize = d.Flip ? (-d.MaxHeight) / totalHeightOfAllTextBitmaps : d.MaxHeight / totalHeightOfAllTextBitmaps;

        var relativeHeightPosition = d.MaxHeight / totalHeightOfAllTextBitmaps;
        var relativeGlyphSpacing = d.Spacing * 2f;

        foreach (var glyph in allLetters)
        {
            glyph.UpdateTransformationValues(relativeHeightSize,
                relativeHeightPosition,
                relativeGlyphSpacing);
        }

        var triangles = new List<Triangle6>();
        List<SurfacePlacement> placements = null;

        // FollowOutline places letters around the largest slice outline of the first model;
        // otherwise they go along the straight line between the two picked points.
        if (d.FollowOutline)
        {
            placements = GetClippingsMirror(a.GetModels()[0], a, allLetters, d);
        }
        else
        {
            placements = Getclippings(a, allLetters, d);
        }

        // Letters and placements pair by index, and fewer placements drop the trailing letters.
        // When there are more placements, for example when a letter position lands exactly on an
        // outline corner and both edges match it, no triangles are added and the mesh is empty.
        if (placements.Count <= allLetters.Count)
        {
            for (int i = 0; i < placements.Count; i++)
            {
                AddGlyphTriangles(triangles,
                    allLetters[i],
                    placements[i].GetSecond(),
                    placements[i].GetFirst(),
                    placements[i].GetRange().Value);
            }
        }

        return new MeshModel(SceneState.GetSettings().NodeLineColor, triangles);
    }

    private void AddGlyphTriangles(List<Triangle6> triangles, Glyph glyph, Vector33 normal, Vector33 position, Vector33 direction)
    {
        var up = normal;
        // Builds an orthonormal frame: side is perpendicular to both the normal and the direction,
        // and the second cross product makes forward perpendicular to the normal even when the
        // direction is tilted. Normal (0,0,1) with direction (1,0,1) gives forward (1,0,0).
        var forward = direction.Normalized();
        var cross = Vector33.Cross(up, forward);
        var side = cross.Normalized();
        cross = Vector33.Cross(side, up);
        Matrix42.FromBasis(cross.Normalized(), side, up, out var rotation);
        var translation = Matrix42.Translation(position);
        foreach (var triangle in glyph.GetTriangles())
        {
            // Triangles are cloned so the glyph's own triangles stay unchanged. Rotation comes
            // before translation, so each glyph turns about its own origin and then moves to the
            // placement point.
            var copy = triangle.Clone();
            copy.Transform(rotation);
            copy.Transform(translation);
            triangles.Add(copy);
        }
    }

    private List<SurfacePlacement> Getclippings(ObjectGroup allElements, List<Glyph> bitmapDatas, WorkspaceJob data)
    {
        var result = new List<SurfacePlacement>();
        // Start and end are lifted 1 unit along their normals; rays for later letters start 10
        // units behind this lifted line and point at the straight-line position.
        var startTop = data.StartPoint + data.StartNormal * 1f;
        var endTop = data.EndPoint + data.EndNormal * 1f;
        var direction = (data.EndPoint - data.StartPoint).Normalized();
        var lineDirection = (data.EndPoint - data.StartPoint).Normalized();
        var total = 0f;
        var bitmapDataIndex = 0;
        var normal = data.StartNormal;
        var point = data.StartPoint;

        // The loop ends once the next centre passes the line length; with a line length of 3 and a
        // step of 4, only one letter is placed.
        while (total < (data.StartPoint - data.EndPoint).Length() && bitmapDataIndex < bitmapDatas.Count)
        {
            var current = bitmapDatas[bitmapDataIndex];
            // The current placement is stored before the next one is computed, so with a nonzero
            // line length the first letter sits at StartPoint with StartNormal.
            result.Add(new SurfacePlacement(point, normal, direction, -1));
            bitmapDataIndex++;

            if (bitmapDataIndex < bitmapDatas.Count)
            {
                var next = bitmapDatas[bitmapDataIndex];
                // The centre-to-centre step is the spacing plus half of each width; widths 2 and 4
                // with spacing 1 put the next centre 4 units further along.
                total = total
                        + data.LetterSpacing
                        + current.GetSize().X * 0.5f
                        + next.GetSize().X * 0.5f;

                var linePoint = data.StartPoint + direction * total;
                // ratio interpolates both the lifted point and the normal between the two ends; a
                // total of 4 on a line of length 8 gives 0.5.
                var ratio = total / (data.EndPoint - data.StartPoint).Length();
                var topPoint = startTop + ratio * (endTop - startTop);
                var rayDirection = (linePoint - topPoint).Normalized();
                var rayOrigin = topPoint - 10f * rayDirection;
                var ray = new InverseRay(rayOrigin, rayDirection);

                point = linePoint;
                normal = ((1f - ratio) * data.StartNormal + ratio * data.EndNormal).Normalized();

                var hits = allElements.GetTriangulation().CastRay(ray, allElements.GetModels().First());
                if (hits.Count > 0)
                {
                    // Without a hit, the straight-line point and the interpolated normal are kept.
                    // With hits, the one with the least tolerance sets the point to its corner C
                    // and the normal to that face's normal.
                    var closest = hits.OrderBy(h => h.GetTolerance()).First();
                    normal = allElements.GetModels().First().GetFaceNormal(closest.FaceIndex);
                    point = closest.GetCornerC();
                }
            }
        }

        return result;
    }

    private List<SurfacePlacement> GetClippingsMirror(MeshModel mesh, ObjectGroup allElements, List<Glyph> bitmapDatas, WorkspaceJob data)
    {
        var result = new List<SurfacePlacement>();
        mesh.GetTransformedVertices();
        mesh.GetTransformedNormals();

        // The tallest glyph sets the slice parameters passed to the helper.
        var maxHeight = bitmapDatas.Max(bitmapData => bitmapData.GetSize().Y);

        // Any exception, for example when the slice yields no chunks, is swallowed, and the
        // placements gathered so far are returned.
        try
        {
            var helper = new ModelSerializerHelper(new List<Segment2>() { new Segment2(maxHeight, 0.5f * maxHeight, 0) }, false);
            helper.IsCancelled = () => false;
            helper.AddModel(allElements.Id, Guid.Empty, mesh);
            helper.Compute(0f);
            // Only the first result's chunks are used; they are closed, and the largest by area
            // becomes the outline, lying at that chunk's Z.
            var chunks = helper.Results[0].GetChunks();
            foreach (var chunk in chunks)
            {
                chunk.Close();
            }

            chunks = chunks.OrderByDescending(c => c.GetArea()).ToList();
            var largest = chunks[0];
            var outline = largest.Points;
            var height = (float)largest.Z;

            var letterPositions = new List<float>();
            var total = 0f;
            // The first centre is half the first width from the outline start; later centres step
            // as in Getclippings, so widths 2 and 4 with spacing 1 give 1 and then 5.
            for (var k = 0; k < bitmapDatas.Count; k++)
            {
                if (k == 0)
                {
                    total = bitmapDatas[k].GetSize().X / 2f;
                }
                else
                {
                    total = total
                            + data.LetterSpacing
                            + bitmapDatas[k - 1].GetSize().X * 0.5f
                            + bitmapDatas[k].GetSize().X * 0.5f;
                }
                letterPositions.Add(total);
            }

            total = 0f;
            for (var i = 0; i < outline.Count; i++)
            {
                // The modulo wraps the last point to the first, so the closing edge is walked too.
                var next = (i + 1) % outline.Count;
                var segmentStart = new Vector33(ListUtil.ToVector(outline[i]), height);
                var segmentEnd = new Vector33(ListUtil.ToVector(outline[next]), height);
                var segmentLength = (segmentEnd - segmentStart).Length();
                var segmentDirection = (segmentEnd - segmentStart).Normalized();

                foreach (var letterPosition in letterPositions)
                {
                    // Positions are arc lengths along the outline; a position beyond the perimeter
                    // gets no placement.
                    if (letterPosition >= total && letterPosition <= total + segmentLength)
                    {
                        var offset = letterPosition - total;
                        var point = segmentStart + segmentDirection * offset;
                        // The normal is the edge direction turned in the XY plane: direction
                        // (1,0,0) gives (0,-1,0).
                        var normal = new Vector33(segmentDirection.Y, -segmentDirection.X, 0f).Normalized();
                        result.Add(new SurfacePlacement(point, normal, segmentDirection, -1));
                    }
                }

                total += segmentLength;
            }
        }
        catch (Exception)
        {
        }

        return result;
    }
}
