/*
 * Draws the scene's reference overlays and keeps their GPU-side geometry as static renderers that
 * are built lazily and then reused. The overlays are the build-plate outline, grid or pixel grid,
 * build box, axes with labels, dead zones, inkjet swath and bucket lines, edge labels, the
 * background gradient and the corner logo. DrawOverlays is the per-frame entry point. It checks
 * the rebuild flag, releases every cached renderer when a rebuild was requested, rebuilds the edge
 * labels when needed and then calls the individual Draw methods. Each Draw method fills its
 * renderer only when the renderer has no main handle, so geometry is recomputed only after
 * ReleaseResources has ended it. All state is static, and machine and view data are read through
 * SceneState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore;
using SkiaSharp;

internal sealed partial class SceneOverlay
{
    /// <summary>
    /// Set through RequestRebuild or SetRebuildPending and consumed at the start of DrawOverlays,
    /// which releases all cached geometry and clears the flag.
    /// </summary>
    private static bool rebuildPending;
    /// <summary>
    /// Set only when the axis mesh is built, and reused each frame to place the axis labels 10%
    /// past the axis tips.
    /// </summary>
    private static float axisLength;

    /// <summary>
    /// Cleared by ReleaseResources and by DrawPixelGrid when the grid step changes. DrawOverlays
    /// then calls RebuildLabels, which sets it again.
    /// </summary>
    public static bool labelsBuilt = false;
    /// <summary>
    /// When true, DrawPlatformImage rebuilds the logo texture on its next call even if one already
    /// exists.
    /// </summary>
    public static bool imageDirty = false;

    /// <summary>
    /// The cached renderers below are each filled by their own Draw method only while they lack a
    /// main handle, and ReleaseResources ends all of them.
    /// </summary>
    public static ShapeRenderer axisLines = new ShapeRenderer(EncodedStringTable.LookupString(-2032602703));
    public static PathRenderer2 gridLines = new PathRenderer2(EncodedStringTable.LookupString(-2032606704));
    public static PathRenderer2 buildBoxLines = new PathRenderer2(EncodedStringTable.LookupString(-2032606613));
    public static ShapeRenderer swathLines = new ShapeRenderer(EncodedStringTable.LookupString(-2032606598));
    public static ShapeRenderer bucketLines = new ShapeRenderer(EncodedStringTable.LookupString(-2032606651));
    public static CylinderMeshRenderer sectionOutline = new CylinderMeshRenderer(0f, EncodedStringTable.LookupString(-2032606640));
    public static CylinderMeshRenderer deadZoneBoxes = new CylinderMeshRenderer(0f, EncodedStringTable.LookupString(-2032606553));

    /// <summary>
    /// Edge and dead-zone labels owned by this class. RebuildLabels and ReleaseResources end each
    /// entry before it is dropped.
    /// </summary>
    public static List<PixelGridImage> labels = new List<PixelGridImage>();

    public static MeshRenderer backdrop = new MeshRenderer(EncodedStringTable.LookupString(-2032606538));
    public static TriangleBatch platformImageMesh = new TriangleBatch(EncodedStringTable.LookupString(-2032606587));
    public static ImageHolder platformImage = null;
    /// <summary>
    /// Holds the X, Y and Z axis label textures in axis order, because DrawAxes uses the list index
    /// as the axis index when offsetting each label.
    /// </summary>
    public static List<ImageHolder> axisLabels = new List<ImageHolder>();

    /// <summary>
    /// Pixels between drawn pixel-grid lines (1, 10 or 100). DrawPixelGrid writes it and
    /// RebuildLabels shows it in the top and right labels.
    /// </summary>
    public static int pixelGridStep = 1;

    /// <summary>
    /// Last scale passed to DrawPlatformImage. A different value forces the logo texture and mesh
    /// to be recreated.
    /// </summary>
    private static float platformImageScale = 1f;

    public static bool IsRebuildPending()
    {
        return rebuildPending;
    }

    public static void SetRebuildPending(bool value)
    {
        rebuildPending = value;
    }

    /// <summary>
    /// Only sets the flag. The actual release happens on the next DrawOverlays call, so renderers
    /// are not ended in the middle of a frame.
    /// </summary>
    public static void RequestRebuild()
    {
        SetRebuildPending(true);
    }

    /// <summary>
    /// Ends every label, the logo texture, the axis labels and each cached renderer, so the next
    /// Draw calls rebuild their geometry from current machine and settings values. The labels list
    /// is not cleared here, but RebuildLabels clears it before refilling, and labelsBuilt is reset
    /// so that happens.
    /// </summary>
    public static void ReleaseResources()
    {
        foreach (PixelGridImage v in labels)
        {
            v.End();
        }

        platformImage?.End();
        platformImage = null;

        foreach (ImageHolder v in axisLabels)
        {
            v.End();
        }
        axisLabels.Clear();

        labelsBuilt = false;

        axisLines.End();
        gridLines.End();
        buildBoxLines.End();
        sectionOutline.End();
        deadZoneBoxes.End();
        backdrop.End();
        platformImageMesh.End();
        swathLines.End();
        bucketLines.End();
    }

    public static void DrawAxesOnly()
    {
        DrawAxes();
    }

    /// <summary>
    /// Order matters: the release runs before labels are rebuilt, so labels are never rebuilt and
    /// then immediately ended in the same frame.
    /// </summary>
    public static void DrawOverlays()
    {
        if (IsRebuildPending())
        {
            ReleaseResources();
            SetRebuildPending(false);
        }

        if (!labelsBuilt)
        {
            RebuildLabels();
        }

        bool foundStl = false;

        // A platform model takes the place of the flat section outline and edge labels only when a
        // model file name is set, drawing is enabled and the model is already in the thumbnail
        // cache.
        if (!string.IsNullOrEmpty(SceneState.GetMachine().PlatformStlFileName))
        {
            if (SceneState.GetMachine().PlatformDraw)
            {
                if (SceneState.thumbnailCache.ContainsKey(SceneState.GetMachine().PlatformStlFileName))
                {
                    // The cached model is only updated when the view looks from above (view vector
                    // Z not negative), but foundStl is still set, so a view from below shows
                    // neither model nor outline.
                    if (SceneState.viewVector.Z >= 0f)
                    {
                        SceneState.thumbnailCache[SceneState.GetMachine().PlatformStlFileName].UpdateMatrix();
                    }
                    foundStl = true;
                }
                else
                {
                    // The pending set keeps the asynchronous load from being started again on
                    // every frame while the model is still loading.
                    if (!SceneState.pendingPlatformModels.Contains(SceneState.GetMachine().PlatformStlFileName))
                    {
                        SceneState.pendingPlatformModels.Add(SceneState.GetMachine().PlatformStlFileName);
                        SceneState.LoadPlatformModelAsync(SceneState.GetMachine());
                    }
                }
            }
        }

        // Without a loaded platform model, the plain outline and the edge labels are drawn
        // instead.
        if (!foundStl)
        {
            if (SceneState.viewVector.Z >= 0f)
                DrawSectionOutline();

            foreach (PixelGridImage label in labels)
            {
                label.UpdateLayout();
            }
        }

        // Dead zones are drawn before the grid, and the pixel grid replaces the millimetre grid
        // when ShowPixelGrid is on.
        DrawDeadZones();

        if (SceneState.GetSettings().ShowPixelGrid)
        {
            DrawPixelGrid();
        }
        else
        {
            DrawGridLines();
        }

        DrawBuildBox();
        DrawSwathLines();
        DrawBucketSupports();

        // Nest area outlines are drawn every frame with no caching, using 0.05 as the value passed
        // to DrawOutline.
        if (SceneState.GetNestAreas() != null)
        {
            foreach (FCore.pelleria.public_objects.NestArea v in SceneState.GetNestAreas())
            {
                NestAreaBuilder.DrawOutline(v, 0.05f);
            }
        }
    }

    /// <summary>
    /// Builds the plate as two triangles (vertices 0-1-2 and 3-4-5) covering a rectangle centred on
    /// the origin at z = 0. When section dead zones are enabled, each positive dead-zone margin is
    /// cut from its side. Example: SizeX 200 with DeadzoneXmin 10 gives x from -90 to 100.
    /// </summary>
    public static void DrawSectionOutline()
    {
        if (!sectionOutline.HasMainHandle())
        {
            Vector33[] vertices;
            float z = 0f;
            float xMin = -SceneState.GetMachine().SizeX / 2f;
            float xMax = SceneState.GetMachine().SizeX / 2f;
            float yMin = -SceneState.GetMachine().SizeY / 2f;
            float yMax = SceneState.GetMachine().SizeY / 2f;

            // Both IsDeadZoneSet and SectionDeadZone must hold before any margin is applied.
            // Margins of zero or below leave that side at the full half-size.
            if (SceneState.GetMachine().IsDeadZoneSet())
            {
                if (SceneState.GetMachine().SectionDeadZone)
                {
                    if (SceneState.GetMachine().DeadzoneXmax > 0f)
                    {
                        xMax -= SceneState.GetMachine().DeadzoneXmax;
                    }
                    if (SceneState.GetMachine().DeadzoneXmin > 0f)
                    {
                        xMin += SceneState.GetMachine().DeadzoneXmin;
                    }
                    if (SceneState.GetMachine().DeadzoneYmax > 0f)
                    {
                        yMax -= SceneState.GetMachine().DeadzoneYmax;
                    }
                    if (SceneState.GetMachine().DeadzoneYmin > 0f)
                    {
                        yMin += SceneState.GetMachine().DeadzoneYmin;
                    }
                }
            }

            vertices = new Vector33[6];
            vertices[0] = new Vector33(xMin, yMin, z);
            vertices[1] = new Vector33(xMax, yMin, z);
            vertices[2] = new Vector33(xMax, yMax, z);
            vertices[3] = new Vector33(xMax, yMax, z);
            vertices[4] = new Vector33(xMin, yMax, z);
            vertices[5] = new Vector33(xMin, yMin, z);
            sectionOutline.ComputeNormals(vertices);
        }

        // The mesh is cached, but the section colour is read on every call, so colour changes show
        // without a rebuild.
        sectionOutline.DrawTransformed(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(ColorPalette.GetSectionColor()));
    }

    /// <summary>
    /// Builds grid lines spaced GridSizeMm apart and centred on the origin, kept inside an inner
    /// rectangle inset by 1% of SizeX, plus the inner and outer border rectangles. Example: SizeX
    /// 200, SizeY 100, grid 10 gives margin 2, inner half-sizes 98 and 48, r1 = 9 and r2 = 4. That
    /// yields vertical lines at -90…90 (19 lines) and horizontal lines at -40…40 (9 lines).
    /// </summary>
    public static void DrawGridLines()
    {
        if (!SceneState.GetSettings().DrawGrid)
            return;

        if (!gridLines.HasMainHandle())
        {
            // The same SizeX-based margin is taken off both the width and the height.
            float margin = SceneState.GetMachine().SizeX / 100f;
            float sW2 = (float)SceneState.GetMachine().SizeX / 2f - margin;
            float sH2 = (float)SceneState.GetMachine().SizeY / 2f - margin;
            float outerW2 = sW2 + margin;
            float outerH2 = sH2 + margin;

            // A small Z lift keeps the grid just above the plate surface. Flat views place it at
            // zero instead, and the value is fixed into the cached segments when they are built.
            float zOffsetInMm = 0.001f;
            if (ViewHelper.IsFlatView(SceneState.viewMode))
            {
                zOffsetInMm = 0f;
            }

            float g = SceneState.GetSettings().GridSizeMm;
            // A grid size of zero or below would give an endless loop or division by zero, so it
            // falls back to 1 mm.
            if (g <= 0f)
                g = 1f;

            int r1 = (int)(sW2 / g);
            int r2 = (int)(sH2 / g);

            float offX = 0f;
            float offY = 0f;
            List<ArrowSegment> line_segments = new List<ArrowSegment>();

            // The upper bound (r1 + 1) * g lets the loop reach +r1 * g despite the float step. The
            // check below keeps lines strictly inside the plate.
            for (float x = -r1 * g; x < (r1 + 1) * g; x += g)
            {
                if (x < SceneState.GetMachine().SizeX / 2f && x > -SceneState.GetMachine().SizeX / 2f)
                {
                    line_segments.Add(new ArrowSegment(
                        new Vector33(offX + x, offY + -sH2, zOffsetInMm),
                        new Vector33(offX + x, offY + sH2, zOffsetInMm)
                        ));
                }
            }
            for (float y = -r2 * g; y < (r2 + 1) * g; y += g)
            {
                if (y < SceneState.GetMachine().SizeY / 2f && y > -SceneState.GetMachine().SizeY / 2f)
                {
                    line_segments.Add(new ArrowSegment(
                        new Vector33(offX + -sW2, offY + y, zOffsetInMm),
                        new Vector33(offX + sW2, offY + y, zOffsetInMm)
                        ));
                }
            }

            // The first four segments trace the outer border at the full plate half-size. The next
            // four trace the inner rectangle where the grid lines end.
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + -outerW2, offY - outerH2, zOffsetInMm),
                new Vector33(offX + outerW2, offY - outerH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + outerW2, offY - outerH2, zOffsetInMm),
                new Vector33(offX + outerW2, offY + outerH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + outerW2, offY + outerH2, zOffsetInMm),
                new Vector33(offX + -outerW2, offY + outerH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + -outerW2, offY + outerH2, zOffsetInMm),
                new Vector33(offX + -outerW2, offY - outerH2, zOffsetInMm)
                )
            );

            line_segments.Add(new ArrowSegment(
                new Vector33(offX + -sW2, offY + -sH2, zOffsetInMm),
                new Vector33(offX + sW2, offY + -sH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + sW2, offY + -sH2, zOffsetInMm),
                new Vector33(offX + sW2, offY + sH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + sW2, offY + sH2, zOffsetInMm),
                new Vector33(offX + -sW2, offY + sH2, zOffsetInMm)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(offX + -sW2, offY + sH2, zOffsetInMm),
                new Vector33(offX + -sW2, offY + -sH2, zOffsetInMm)
                )
            );
            gridLines.SetContours(line_segments);
        }

        gridLines.DrawTransformed(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(ColorPalette.GetGridColor()));
    }

    /// <summary>
    /// Draws the pixel grid in immediate mode on every call, with no cached geometry. The line
    /// spacing is picked from a zoom estimate that depends on the view mode. Example: top-down
    /// view, SizeX 200, topZoom 1, pixel size 0.05 gives zoom = 200 × 2 × 1 / 0.05 = 8000, so a
    /// line is drawn every 100 pixels.
    /// </summary>
    public static void DrawPixelGrid()
    {
        Vector22 pixelSize = SceneState.GetMachine().GetPixelSize();
        Vector33 halfSize = new Vector33(SceneState.GetMachine().SizeX / 2f, SceneState.GetMachine().SizeY / 2f, SceneState.GetMachine().SizeZ / 2f);
        int pixelsX = SceneState.GetMachine().PixelsX;
        int pixelsY = SceneState.GetMachine().PixelsY;
        float zOffsetInMm = 0.001f;
        float zoom = 1f;

        if (SceneState.viewMode == LayoutMode.Perspective)
        {
            zoom = SceneState.viewVector.Length() * 10f;
        }
        else if (SceneState.viewMode == LayoutMode.TopDown)
        {
            zoom = SceneState.GetMachine().SizeX * 2f * SceneState.topZoom / pixelSize.X;
        }
        else
        {
            zoom = SceneState.GetMachine().SizeX * 1.5f * SceneState.orthoZoom / pixelSize.X;
        }

        int step = 1;
        SKColor gridColor = SceneState.GetSettings().PixelGridColor;
        // Zoom below 250 draws every pixel line, 250 up to 1000 every 10th, and 1000 or more every
        // 100th.
        if (zoom < 250f)
        {
            step = 1;
        }
        else if (zoom >= 250f && zoom < 1000f)
        {
            step = 10;
        }
        else if (zoom >= 1000f)
        {
            step = 100;
        }

        // A step change invalidates the labels because they print the step. DrawOverlays has
        // already checked labelsBuilt this frame, so the new text appears on the next call.
        if (step != pixelGridStep)
        {
            labelsBuilt = false;
        }
        pixelGridStep = step;

        // The direct DrawLine calls are bracketed by RenderQueue.End and Begin.
        RenderQueue.End();
        // The loop runs from 0 to PixelsX inclusive, so both plate edges are drawn. Example: 1000
        // pixels at step 100 gives 11 vertical lines.
        for (int px = 0; px <= pixelsX; px += pixelGridStep)
        {
            float x = px * pixelSize.X - halfSize.X;
            PathRenderer2.DrawLine(new Vector33(x, -halfSize.Y, zOffsetInMm), new Vector33(x, halfSize.Y, zOffsetInMm), DrawingHelpers.ToNormalizedRgba(gridColor));
        }
        for (int py = 0; py <= pixelsY; py += pixelGridStep)
        {
            float y = py * pixelSize.Y - halfSize.Y;
            PathRenderer2.DrawLine(new Vector33(-halfSize.X, y, zOffsetInMm), new Vector33(halfSize.X, y, zOffsetInMm), DrawingHelpers.ToNormalizedRgba(gridColor));
        }
        RenderQueue.Begin();
    }

    /// <summary>
    /// Outlines the build volume as a rectangle at height SizeZ plus four vertical edges rising
    /// from just above the plate. No bottom rectangle is added here. SW2, SH2 and d hold the full
    /// X, Y and Z sizes, and x and y are the lower-left corner.
    /// </summary>
    public static void DrawBuildBox()
    {
        if (!SceneState.GetSettings().DrawBuildBoxArea)
            return;

        if (!buildBoxLines.HasMainHandle())
        {
            List<ArrowSegment> line_segments = new List<ArrowSegment>();

            float SW2, SH2, d;
            SW2 = (float)SceneState.GetMachine().SizeX;
            SH2 = (float)SceneState.GetMachine().SizeY;
            d = (float)SceneState.GetMachine().SizeZ;

            float x = -SW2 / 2f;
            float y = -SH2 / 2f;
            float zOffsetInMm = 0.001f;

            line_segments.Add(new ArrowSegment(
                new Vector33(x, y, d),
                new Vector33(x + SW2, y, d)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(x + SW2, y, d),
                new Vector33(x + SW2, y + SH2, d)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(x + SW2, y + SH2, d),
                new Vector33(x, y + SH2, d)
                )
            );
            line_segments.Add(new ArrowSegment(
                new Vector33(x, y + SH2, d),
                new Vector33(x, y, d)
                )
            );

            line_segments.Add(new ArrowSegment(
                    new Vector33(x, y, zOffsetInMm),
                    new Vector33(x, y, d)
                    )
                );
            line_segments.Add(new ArrowSegment(
                    new Vector33(x + SW2, y, zOffsetInMm),
                    new Vector33(x + SW2, y, d)
                    )
                );
            line_segments.Add(new ArrowSegment(
                    new Vector33(x + SW2, y + SH2, zOffsetInMm),
                    new Vector33(x + SW2, y + SH2, d)
                    )
                );

            line_segments.Add(new ArrowSegment(
                    new Vector33(x, y + SH2, zOffsetInMm),
                    new Vector33(x, y + SH2, d)
                    )
                );

            buildBoxLines.SetContours(line_segments);
        }

        buildBoxLines.DrawTransformed(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(ColorPalette.GetGridColor()));
    }

    /// <summary>
    /// Draws three axis lines of length axisLength from the machine origin, coloured per axis, and
    /// then three text labels scaled and turned to face the camera. The line mesh and label
    /// textures are built once and reused until released.
    /// </summary>
    public static void DrawAxes()
    {
        if (!SceneState.GetSettings().DrawAxis)
            return;

        Vector33 startPos = SceneState.GetMachine().GetOriginVector();

        if (!axisLines.HasMainHandle())
        {
            // The length is captured when the mesh is built and also drives label placement below,
            // so labels stay at the tips of the cached lines.
            axisLength = SceneState.GetMachine().GetQuarterSizeY();

            List<ArrowSegment> line_segmentlist = new List<ArrowSegment>();
            line_segmentlist.Add(new ArrowSegment(startPos, startPos + new Vector33(axisLength, 0f, 0f), SceneState.GetSettings().XAxisColor, null, 1f, false, false));
            line_segmentlist.Add(new ArrowSegment(startPos, startPos + new Vector33(0f, axisLength, 0f), SceneState.GetSettings().YAxisColor, null, 1f, false, false));
            line_segmentlist.Add(new ArrowSegment(startPos, startPos + new Vector33(0f, 0f, axisLength), SceneState.GetSettings().ZAxisColor, null, 1f, false, false));

            axisLines.SetEdgeList(line_segmentlist);
        }

        axisLines.DrawMeshWithTransform(Matrix42.Identity, 3f);

        // Label textures are created only while the list is empty. ReleaseResources clears it, so
        // the axis colours are picked up again after a rebuild.
        if (axisLabels.Count == 0)
        {
            string[] labelNames = new string[] { EncodedStringTable.LookupString(-2032607268), EncodedStringTable.LookupString(-2032607276), EncodedStringTable.LookupString(-2032607700) };
            SKColor[] colorList = new SKColor[] { SceneState.GetSettings().XAxisColor, SceneState.GetSettings().YAxisColor, SceneState.GetSettings().ZAxisColor };
            for (int idx = 0; idx < labelNames.Length; idx++)
            {
                SKBitmap bimap = DrawingHelpers.RenderTextImage(labelNames[idx], ColorPalette.GetFont(labelNames[idx]), 13f, SKColors.Transparent, colorList[idx], 0f, true);
                try
                {
                    axisLabels.Add(new ImageHolder(bimap, EncodedStringTable.LookupString(-2032606568) + labelNames[idx]));
                }
                finally
                {
                    // The rendered text bitmap is disposed in finally, so it is released even if
                    // building the ImageHolder throws.
                    if (bimap != null)
                        ((IDisposable)bimap).Dispose();
                }
            }
        }

        // The label height follows the camera distance in perspective and top-down views and the
        // pixel-to-world ratio in other views, so labels keep a roughly steady on-screen size.
        float scalex;
        if (SceneState.viewMode == LayoutMode.Perspective)
        {
            scalex = (Vector33.Zero - SceneState.cameraPosition).Length() / 70f;
        }
        else if (SceneState.viewMode == LayoutMode.TopDown)
        {
            scalex = (Vector33.Zero - SceneState.cameraPosition).Length() / 130f;
        }
        else
        {
            scalex = SceneState.pixelToWorld * 25f;
        }

        //draw axis labels
        for (int i = 0; i < axisLabels.Count; i++)
        {
            ImageHolder op = axisLabels[i];
            // The width is the height scaled by the texture's aspect ratio, so the text is not
            // stretched.
            float imgScaler = scalex * op.GetWidth() / op.GetHeight();
            Vector33 imageOffset = new Vector33(0f, 0f, 0.05f);
            // Indexing by i moves label i along its own axis to 110% of the axis length. For the Z
            // label this replaces the 0.05 lift.
            imageOffset[i] = axisLength * 1.1f;
            imageOffset += startPos;

            float xAngle = 0f;

            float cAngle = 0f;
            // The yaw turns each label toward the camera's position in the XY plane. Negating it
            // for negative camera X gives the angle a side.
            float a = MathUtil.AngleBetween(-Vector22.UnitY, SceneState.cameraPosition.ToVector2());
            if (SceneState.cameraPosition.X < 0f)
                a *= -1f;

            // The Z label is stood up by 90° about X. The X and Y labels are flipped 180° when the
            // camera is below the plate, so they are not seen mirrored.
            if (i == 2)
            {
                xAngle = 90f;
            }

            if (SceneState.cameraPosition.Z < 0f && i < 2)
            {
                cAngle = 180f;
            }

            // The transforms are composed in the order scale, upright rotation, flip, yaw and then
            // translation to the label position.
            Matrix42 modelMatrix = Matrix42.CreateScale(imgScaler, scalex, 1f) * Matrix42.CreateRotationX(xAngle * MathUtil.DegToRad) * Matrix42.CreateRotationX(cAngle * MathUtil.DegToRad) * Matrix42.CreateRotationZ(a) * Matrix42.CreateTranslation(imageOffset.X, imageOffset.Y, imageOffset.Z);

            // Each label binds its own texture around the shared quad batch draw and unbinds it
            // afterwards.
            op.Bind(true);
            AppStartup.GetMainWindow().renderer.quadBatch.Draw(modelMatrix);
            op.Unbind();
        }
    }

    /// <summary>
    /// Inkjet machines only. Rectangular machines, or a type value of 0, get horizontal lines at
    /// the bottom edge, every SwathWidth up to NrOfSwaths, and at the top edge. Example: SizeY 100,
    /// width 30, 3 swaths gives offsets 0, 30, 60, 90 and 100. Circular machines get NrOfSwaths + 1
    /// circles. Any other type leaves the list empty.
    /// </summary>
    public static void DrawSwathLines()
    {
        if (SceneState.GetMachine().Type != FCore.pelleria.MachineType.Inkjet)
            return;

        if (!swathLines.HasMainHandle())
        {
            List<ArrowSegment> supports = new List<ArrowSegment>();
            float sizeX = (float)SceneState.GetMachine().SizeX;
            float sizeY = (float)SceneState.GetMachine().SizeY;
            // The 0.002 lift is larger than the grid's 0.001, so these lines sit above the grid.
            float z = 0.002f;
            float w = -sizeX / 2f;
            float o = -sizeY / 2f;

            SKColor swathGap = SKColors.Purple;

            if (SceneState.GetMachine().InkjetMachineType == FCore.pelleria.InkjetType.Rectangular || (int)SceneState.GetMachine().InkjetMachineType == 0) //Rectangular
            {
                supports.Add(new ArrowSegment(new Vector33(w, o, z), new Vector33(w + sizeX, o, z), swathGap, null, 1f, false, false));

                for (int i = 1; i <= SceneState.GetMachine().NrOfSwaths; i++)
                {
                    float toft = i * SceneState.GetMachine().SwathWidth;
                    supports.Add(new ArrowSegment(new Vector33(w, o + toft, z), new Vector33(w + sizeX, o + toft, z), swathGap, null, 1f, false, false));
                }
                supports.Add(new ArrowSegment(new Vector33(w, o + sizeY, z), new Vector33(w + sizeX, o + sizeY, z), swathGap, null, 1f, false, false));
            }
            else if (SceneState.GetMachine().InkjetMachineType == FCore.pelleria.InkjetType.Circular)
            {
                int segments;
                // Circles run from InkjetCircularInnerRadiusMm outward in SwathWidth steps.
                // Example: inner radius 20, width 10, 2 swaths gives radii 20, 30 and 40.
                int numberOfLines = SceneState.GetMachine().NrOfSwaths + 1;

                segments = 100;

                // Each circle is approximated by 100 chords, each spanning 3.6° (2π/100).
                double angle = 2 * Math.PI / segments;

                for (int i = 0; i < numberOfLines; i++)
                {
                    float radius = SceneState.GetMachine().InkjetCircularInnerRadiusMm + i * SceneState.GetMachine().SwathWidth;

                    for (int l = 0; l < segments; l++)
                    {
                        float startx = radius * (float)Math.Cos(angle * l);
                        float starty = radius * (float)Math.Sin(angle * l);
                        float endx = radius * (float)Math.Cos(angle * (l + 1));
                        float endy = radius * (float)Math.Sin(angle * (l + 1));

                        supports.Add(new ArrowSegment(new Vector33(startx, starty, z), new Vector33(endx, endy, z), swathGap, null, 1f, false, false));
                    }
                }
            }

            swathLines.SetEdgeList(supports);
        }

        // Swath and bucket lines are drawn with width 4, which is thicker than the axes at 3.
        swathLines.DrawMeshWithTransform(Matrix42.Identity, 4f);
    }

    /// <summary>
    /// Requires an inkjet machine with support, pixel-post-processor support and the bucket all
    /// enabled. Only rectangular machines, or a type value of 0, add lines. Otherwise an empty list
    /// is cached.
    /// </summary>
    public static void DrawBucketSupports()
    {
        if (SceneState.GetMachine().Type != FCore.pelleria.MachineType.Inkjet)
            return;
        if (!SceneState.GetMachine().InkjetAddSupport)
            return;
        if (!SceneState.GetMachine().InkjetAddSupportInPixelPostProcessor)
            return;
        if (!SceneState.GetMachine().InkjetBucketEnabled)
            return;

        if (!bucketLines.HasMainHandle())
        {
            List<ArrowSegment> lines = new List<ArrowSegment>();

            float zmm = 0.002f;

            SKColor colCut = SKColors.Purple;

            FCore.pelleria.Machine printer = SceneState.GetMachine();

            if (SceneState.GetMachine().InkjetMachineType == FCore.pelleria.InkjetType.Rectangular || (int)SceneState.GetMachine().InkjetMachineType == 0)
            {
                // The bucket width is two support walls plus one model wall plus the bucket
                // itself. Example: walls 1 and 2 with bucket 10 gives 14 mm.
                float bucketW = printer.InkjetBucketSupportWallWidthMm * 2f + printer.InkjetBucketModelWallWidthMm + printer.InkjetBucketWidthMm;

                // By default the bucket hugs the left plate edge after padding, with xOuter at the
                // plate side and xInner bucketW further in.
                float xOuter = -SceneState.GetMachine().SizeX / 2f + printer.InkjetBucketPaddingXDir;
                float xInner = -SceneState.GetMachine().SizeX / 2f + printer.InkjetBucketPaddingXDir + bucketW;
                float yBottom = -SceneState.GetMachine().SizeY / 2f + printer.InkjetBucketPaddingYDir;
                float yTop = SceneState.GetMachine().SizeY / 2f - printer.InkjetBucketPaddingYDir;

                // This line sits one model-wall width in from xInner, on the bucket side, marking
                // the model wall.
                float xInnerMirrored = xInner - printer.InkjetBucketModelWallWidthMm;

                // On the right side, xInner is the padded right edge and xOuter lies bucketW to
                // its left. The model-wall line is then measured from xOuter instead.
                if (printer.InkjetBucketOnRight)
                {
                    xOuter = SceneState.GetMachine().SizeX / 2f - printer.InkjetBucketPaddingXDir - bucketW;
                    xInner = SceneState.GetMachine().SizeX / 2f - printer.InkjetBucketPaddingXDir;
                    xInnerMirrored = xOuter + printer.InkjetBucketModelWallWidthMm;
                }

                // 5 primary lines
                lines.Add(new ArrowSegment(
                    new Vector33(xOuter, yBottom, zmm),
                    new Vector33(xInner, yBottom, zmm), colCut, null, 1f, false, false));

                lines.Add(new ArrowSegment(
                    new Vector33(xOuter, yTop, zmm),
                    new Vector33(xInner, yTop, zmm), colCut, null, 1f, false, false));

                lines.Add(new ArrowSegment(
                    new Vector33(xOuter, yBottom, zmm),
                    new Vector33(xOuter, yTop, zmm), colCut, null, 1f, false, false));

                lines.Add(new ArrowSegment(
                    new Vector33(xInner, yBottom, zmm),
                    new Vector33(xInner, yTop, zmm), colCut, null, 1f, false, false));

                lines.Add(new ArrowSegment(
                    new Vector33(xInnerMirrored, yBottom, zmm),
                    new Vector33(xInnerMirrored, yTop, zmm), colCut, null, 1f, false, false));

                // Trennwände
                float barrelHeight = (yTop - yBottom) / printer.InkjetBucketCount;
                // The bucket span between yBottom and yTop is split into InkjetBucketCount equal
                // parts, and dividers start at the first inner boundary. Example: span 100 with 4
                // buckets gives dividers at 25, 50 and 75 above yBottom.
                float y = yBottom + barrelHeight;

                // The 0.1 mm tolerance keeps float drift from adding a divider on top of the yTop
                // line. A count of 0 gives an infinite height, so no divider is added.
                while (y < yTop - 0.1f)
                {
                    // Dividers run from the model-wall line to the far bucket edge, which is
                    // xInner on the right side and xOuter on the left side.
                    if (printer.InkjetBucketOnRight)
                    {
                        lines.Add(new ArrowSegment(
                            new Vector33(xInnerMirrored, y, zmm),
                            new Vector33(xInner, y, zmm), colCut, null, 1f, false, false));
                    }
                    else
                    {
                        lines.Add(new ArrowSegment(
                            new Vector33(xInnerMirrored, y, zmm),
                            new Vector33(xOuter, y, zmm), colCut, null, 1f, false, false));
                    }

                    y += barrelHeight;
                }
            }

            bucketLines.SetEdgeList(lines);
        }

        bucketLines.DrawMeshWithTransform(Matrix42.Identity, 4f);
    }

    /// <summary>
    /// Builds one rectangle strip per positive dead-zone margin, each running the full length of
    /// its plate edge. Strips overlap at corners when two margins are set. Example: SizeX 200,
    /// SizeY 100 and DeadzoneXmin 10 give a strip from (-100, -50) to (-90, 50).
    /// </summary>
    public static void DrawDeadZones()
    {
        if (!SceneState.GetMachine().SectionDeadZone)
            return;

        if (!deadZoneBoxes.HasMainHandle())
        {
            float z = 0.002f;
            float w = -SceneState.GetMachine().SizeX / 2f;
            float o = -SceneState.GetMachine().SizeY / 2f;

            List<BoundingBox3> supports = new List<BoundingBox3>();

            //xmin
            if (SceneState.GetMachine().DeadzoneXmin > 0f)
            {
                supports.Add(new BoundingBox3(new Vector22(w, o), new Vector22(w + SceneState.GetMachine().DeadzoneXmin, o + SceneState.GetMachine().SizeY)));
            }
            //xmax
            if (SceneState.GetMachine().DeadzoneXmax > 0f)
            {
                supports.Add(new BoundingBox3(new Vector22(w + SceneState.GetMachine().SizeX - SceneState.GetMachine().DeadzoneXmax, o), new Vector22(w + SceneState.GetMachine().SizeX, o + SceneState.GetMachine().SizeY)));
            }
            //ymin
            if (SceneState.GetMachine().DeadzoneYmin > 0f)
            {
                supports.Add(new BoundingBox3(new Vector22(w, o), new Vector22(w + SceneState.GetMachine().SizeX, o + SceneState.GetMachine().DeadzoneYmin)));
            }
            //ymax
            if (SceneState.GetMachine().DeadzoneYmax > 0f)
            {
                supports.Add(new BoundingBox3(new Vector22(w, o + SceneState.GetMachine().SizeY - SceneState.GetMachine().DeadzoneYmax), new Vector22(w + SceneState.GetMachine().SizeX, o + SceneState.GetMachine().SizeY)));
            }

            // The strips are turned into a mesh lifted to z = 0.002 so they sit above the plate
            // and grid.
            deadZoneBoxes.BuildFromSegments(supports, z);
        }

        deadZoneBoxes.DrawTransformed(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(ColorPalette.GetGridColor()));
    }

    /// <summary>
    /// Replaces all edge labels. Each plate edge gets a main label, and each side with a positive
    /// dead zone (when SectionDeadZone is on) also gets a dead-zone label placed at the middle of
    /// its strip. Dead-zone labels are added before the four edge labels.
    /// </summary>
    public static void RebuildLabels()
    {
        // The default top and right texts combine the plate size with the pixel count for X and Y
        // respectively, joined with looked-up strings.
        string topText = SceneState.GetMachine().SizeX.ToString() + EncodedStringTable.LookupString(-2032606486) + SceneState.GetMachine().PixelsX.ToString() + EncodedStringTable.LookupString(-2032606466);
        string bottomText = LocalizedStrings.ResourceText021();
        string rightText = SceneState.GetMachine().SizeY.ToString() + EncodedStringTable.LookupString(-2032606486) + SceneState.GetMachine().PixelsY.ToString() + EncodedStringTable.LookupString(-2032606466);
        string leftText = LocalizedStrings.ResourceText319();

        // Custom labels replace all four texts. The top text takes the Ymax label and the right
        // text takes the Xmax label.
        if (SceneState.GetMachine().PlatformUseCustomLabels)
        {
            topText = ListUtil.FormatLabel(SceneState.GetMachine().PlatformLabelYmax);
            bottomText = ListUtil.FormatLabel(SceneState.GetMachine().PlatformLabelYmin);
            rightText = ListUtil.FormatLabel(SceneState.GetMachine().PlatformLabelXmax);
            leftText = ListUtil.FormatLabel(SceneState.GetMachine().PlatformLabelXmin);
        }

        // With the pixel grid on, the top and right texts show the current grid step instead, and
        // a step of exactly 1 uses a different unit string.
        if (SceneState.GetSettings().ShowPixelGrid)
        {
            string unit = EncodedStringTable.LookupString(-2032654134);
            if (pixelGridStep == 1)
            {
                unit = EncodedStringTable.LookupString(-2032606515);
            }
            topText = EncodedStringTable.LookupString(-2032606526) + pixelGridStep.ToString() + unit;
            rightText = EncodedStringTable.LookupString(-2032606526) + pixelGridStep.ToString() + unit;
        }

        // Old labels are ended before the list is cleared, so their resources are released before
        // new ones are made.
        foreach (PixelGridImage v in labels)
        {
            v.End();
        }
        labels.Clear();

        PixelGridImage label;

        // Edge label rotations are 0° top, 180° bottom, -90° right and 90° left, so each reads
        // along its own edge.
        PixelGridImage labelTop = new PixelGridImage(true, topText, new Vector33(0f, SceneState.GetMachine().SizeY / 2f, 0f), 0f, true);
        if (SceneState.GetMachine().DeadzoneYmax > 0f && SceneState.GetMachine().SectionDeadZone)
        {
            // Dead-zone labels sit at z = 0.2, centred across the strip's depth and shifted a
            // quarter of the plate size along the edge, so they do not overlap the main edge label
            // at the centre.
            label = new PixelGridImage(true,
                LocalizedStrings.LocalizedText2032495686() + EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().DeadzoneYmax.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032614195),
                new Vector33(-0.25f * SceneState.GetMachine().SizeX, SceneState.GetMachine().SizeY / 2f - SceneState.GetMachine().DeadzoneYmax / 2f, 0.2f),
                0f, false);
            labels.Add(label);
        }

        PixelGridImage labelBottom = new PixelGridImage(true, bottomText, new Vector33(0f, -(SceneState.GetMachine().SizeY / 2f), 0f), 180f, true);
        if (SceneState.GetMachine().DeadzoneYmin > 0f && SceneState.GetMachine().SectionDeadZone)
        {
            label = new PixelGridImage(true,
                LocalizedStrings.LocalizedText2032495754() + EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().DeadzoneYmin.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032614195),
                new Vector33(0.25f * SceneState.GetMachine().SizeX, -SceneState.GetMachine().SizeY / 2f + SceneState.GetMachine().DeadzoneYmin / 2f, 0.2f),
                180f, false);
            labels.Add(label);
        }

        PixelGridImage labelRight = new PixelGridImage(true, rightText, new Vector33(SceneState.GetMachine().SizeX / 2f, 0f, 0f), -90f, true);
        if (SceneState.GetMachine().DeadzoneXmax > 0f && SceneState.GetMachine().SectionDeadZone)
        {
            label = new PixelGridImage(true,
                LocalizedStrings.LocalizedText2032495698() + EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().DeadzoneXmax.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032614195),
                new Vector33(SceneState.GetMachine().SizeX / 2f - SceneState.GetMachine().DeadzoneXmax / 2f, 0.25f * SceneState.GetMachine().SizeY, 0.2f),
                -90f, false);
            labels.Add(label);
        }

        PixelGridImage labelLeft = new PixelGridImage(true, leftText, new Vector33(-(SceneState.GetMachine().SizeX / 2f), 0f, 0f), 90f, true);
        if (SceneState.GetMachine().DeadzoneXmin > 0f && SceneState.GetMachine().SectionDeadZone)
        {
            label = new PixelGridImage(true,
                LocalizedStrings.LocalizedText2032495805() + EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().DeadzoneXmin.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032614195),
                new Vector33(-SceneState.GetMachine().SizeX / 2f + SceneState.GetMachine().DeadzoneXmin / 2f, -0.25f * SceneState.GetMachine().SizeY, 0.2f),
                90f, false);
            labels.Add(label);
        }

        // The edge labels are appended last, after any dead-zone labels.
        labels.Add(labelTop);
        labels.Add(labelRight);
        labels.Add(labelBottom);
        labels.Add(labelLeft);

        labelsBuilt = true;
    }

    /// <summary>
    /// Draws a full-view gradient backdrop from one cached unit quad, colouring its four corners in
    /// pairs. Outside GUI mode the pair is the background colour lightened by 40 per channel,
    /// capped at 255, and the background colour itself. Example: base (230,230,230) gives
    /// (255,255,255). In GUI mode it is the background colour and the gradient colour.
    /// </summary>
    public static void DrawBackdrop(int width, int height)
    {
        if (!backdrop.HasMainHandle())
        {
            SKColor baseColor = ColorPalette.GetBackgroundColor();
            SKColor lightColor = new SKColor((byte)Math.Min(baseColor.Red + 40, 255), (byte)Math.Min(baseColor.Green + 40, 255), (byte)Math.Min(baseColor.Blue + 40, 255));
            List<Vector4> colors = new List<Vector4>() { DrawingHelpers.ToNormalizedRgba(lightColor), DrawingHelpers.ToNormalizedRgba(lightColor), DrawingHelpers.ToNormalizedRgba(baseColor), DrawingHelpers.ToNormalizedRgba(baseColor) };
            if (AppStartup.guiMode)
            {
                colors = new List<Vector4>() { DrawingHelpers.ToNormalizedRgba(baseColor), DrawingHelpers.ToNormalizedRgba(baseColor), DrawingHelpers.ToNormalizedRgba(ColorPalette.GetBackgroundGradientColor()), DrawingHelpers.ToNormalizedRgba(ColorPalette.GetBackgroundGradientColor()) };
            }
            List<BoundingBox3> quads = new List<BoundingBox3>() { new BoundingBox3(new Vector22(-0.5f, -0.5f), new Vector22(0.5f, 0.5f)) };
            backdrop.BuildBuffers(quads, colors, 0f);
        }

        // The current transform is saved and later restored, so the orthographic setup for this
        // pass does not leak into scene drawing.
        SceneState.SaveTransform();
        // A width-by-height orthographic projection is combined with a scale by width and height,
        // so the quad built from -0.5 to 0.5 covers the view.
        SceneState.SetCurrentOffset(Matrix42.CreateOrthographic((float)width, (float)height, -1f, 1f) * Matrix42.CreateScale((float)width, (float)height, 1f));
        // Depth testing is off only for this draw, so the backdrop is not compared against scene
        // depth. It is switched back on before the transform is restored.
        AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
        backdrop.Draw(Matrix42.Identity);
        AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        SceneState.RestoreTransform();
    }

    /// <summary>
    /// Draws a rounded plate of the given size centred half its width and height from (x, y), then
    /// moved 3 units right and 7 down. The grey is darker in the dark theme.
    /// </summary>
    public static void DrawLabelPlate(float x, float y, float z, float width, float height)
    {
        SKColor plateColor = SKColors.WhiteSmoke;
        float offsetY = 7f;
        float offsetX = 3f;
        if (ColorPalette.isDarkTheme)
        {
            plateColor = new SKColor(90, 90, 90);
        }
        else
        {
            plateColor = new SKColor(120, 120, 120);
        }

        AppStartup.GetThemeManager().Enable(EnableCap.Blend);
        // The colour channels blend by source alpha, while the destination alpha is kept (source
        // factor Zero, destination factor One).
        AppStartup.GetThemeManager().BlendFuncSeparate(BlendFactor.SrcAlpha, BlendFactor.OneMinusSrcAlpha, BlendFactor.Zero, BlendFactor.One);
        AppStartup.GetMainWindow().renderer.quadBatch.Draw(width, height, x + width / 2f + offsetX, y + height / 2f + -offsetY, z, DrawingHelpers.ToNormalizedRgba(plateColor), MeshDrawMode.Rounded);
        AppStartup.GetThemeManager().Disable(EnableCap.Blend);
    }

    /// <summary>
    /// Draws the logo in the lower-left corner of the view. It needs a logo bitmap and showLogo.
    /// The texture is built on first use, when imageDirty is set, or after a scale change, and the
    /// quad mesh is built only when it has no handle.
    /// </summary>
    public static void DrawPlatformImage(int width, int height, float scale)
    {
        if (ColorPalette.logoBitmap == null)
            return;
        if (!ColorPalette.showLogo)
            return;

        // On a scale change the texture is ended and the mesh replaced with a new empty one, so
        // both are rebuilt below at the new size. This only happens when a texture already exists.
        if (scale != platformImageScale)
        {
            platformImageScale = scale;
            if (platformImage != null)
            {
                platformImage.End();
                platformImage = null;
                platformImageMesh.End();
                platformImageMesh = new TriangleBatch(EncodedStringTable.LookupString(-2032606587));
            }
        }

        SceneState.SaveTransform();
        AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);

        if (platformImage == null || imageDirty)
        {
            imageDirty = false;

            SKBitmap source = ColorPalette.logoBitmap;
            // The industrial logo is used only when it exists and the industrial license is held.
            // Otherwise the standard logo is used.
            if (ColorPalette.industrialLogoBitmap != null)
            {
                if (AppStartup.GetAppController().HasLicense(LicenseType.Industrial))
                {
                    source = ColorPalette.industrialLogoBitmap;
                }
            }

            // Width is logoScale × 130 × scale × 10 pixels, capped at the source width, and height
            // keeps the source aspect ratio. Example: scale 1, logoScale 0.5 and a 400×200 source
            // give 650 capped to 400, so the image is 400×200.
            float targetSize = 130f * platformImageScale;
            int imageWidth = (int)(ColorPalette.logoScale * targetSize * 10f);
            if (source.Width < imageWidth)
            {
                imageWidth = source.Width;
            }
            int margin = 15;
            int imageHeight = (int)((float)source.Height / (float)source.Width * imageWidth);

            // The source is resampled into a new bitmap of the target size with antialiasing and
            // high filter quality before it becomes a texture.
            SKBitmap scaled = DrawingHelpers.CreateBlankBitmap(imageWidth, imageHeight);
            using (SKCanvas canvas = new SKCanvas(scaled))
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.FilterQuality = SKFilterQuality.High;
                SKRect destRect = new SKRect(0f, 0f, (float)imageWidth, (float)imageHeight);
                SKRect sourceRect = new SKRect(0f, 0f, (float)source.Width, (float)source.Height);
                canvas.DrawImage(SKImage.FromBitmap(source), sourceRect, destRect, paint);
            }

            platformImage = new ImageHolder(scaled, EncodedStringTable.LookupString(-2032606932));

            if (!platformImageMesh.HasMainHandle())
            {
                // The quad is two triangles placed 15 pixels in from the view origin. The small
                // horizontal UV inset keeps sampling off the texture's left and right edges.
                float z = 1f;
                float uvInset = 0.001f;

                Vector33[] vertices = new Vector33[6];
                vertices[0] = new Vector33((float)margin, (float)margin, z);
                vertices[1] = new Vector33((float)(margin + imageWidth), (float)margin, z);
                vertices[2] = new Vector33((float)(margin + imageWidth), (float)(imageHeight + margin), z);
                vertices[3] = new Vector33((float)margin, (float)margin, z);
                vertices[4] = new Vector33((float)(margin + imageWidth), (float)(imageHeight + margin), z);
                vertices[5] = new Vector33((float)margin, (float)(imageHeight + margin), z);

                Vector22[] uvs = new Vector22[6];
                uvs[0] = new Vector22(uvInset, 0f);
                uvs[1] = new Vector22(1f - uvInset, 0f);
                uvs[2] = new Vector22(1f - uvInset, 1f);
                uvs[3] = new Vector22(uvInset, 0f);
                uvs[4] = new Vector22(1f - uvInset, 1f);
                uvs[5] = new Vector22(uvInset, 1f);

                platformImageMesh.SetBuffers(vertices, uvs);
            }
        }

        // The off-centre orthographic projection maps view pixels directly, with the origin at the
        // lower left.
        SceneState.SetCurrentOffset(Matrix42.CreateOrthographicOffCenter(0f, (float)width, 0f, (float)height, -1f, 1f));
        platformImage.Bind(true);
        platformImageMesh.Draw(Matrix42.Identity);
        platformImage.Unbind();
        AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        SceneState.RestoreTransform();
    }

    /// <summary>
    /// Builds an arrowhead as a 16-sided cone at end, pointing along end minus start, returned as
    /// 32 triangles (one side and one cap triangle per segment). start and end must differ, because
    /// the direction is both the rotation axis and the source of the perpendicular.
    /// </summary>
    public static List<Triangle6> BuildRibbonSegments(Vector33 start, Vector33 end, SKColor color)
    {
        List<Triangle6> triangles = new List<Triangle6>();

        // Size follows the distance from start to the camera in perspective and the pixel-to-world
        // ratio otherwise, so arrowheads keep a similar on-screen size.
        float scale = (start - SceneState.cameraPosition).Length() / 20f;
        if (SceneState.viewMode != LayoutMode.Perspective)
        {
            scale = SceneState.pixelToWorld * 75f;
        }

        Vector33 direction = end - start;
        int segmentCount = 16;
        Matrix42 rotation = Matrix42.CreateFromAxisAngle(direction, (float)(2 * Math.PI / segmentCount));

        // Crossing the direction with a second vector derived from it gives a perpendicular. It is
        // scaled to the cone radius (0.0917 × scale), and the tip lies 0.4167 × scale beyond end.
        Vector33 current = Vector33.Cross(direction, new Vector33(direction.X * 2f + 1f, direction.Y * 3f + 2f, direction.Y * 3f + 3f)).Normalized() * 0.09166667f * scale;
        Vector33 next = Vector33.Transform(current, rotation);
        Vector33 tip = end + direction.Normalized() * 0.41666666f * scale;

        // Each step turns the rim vector by 2π/16 about the direction. The side triangle joins two
        // rim points to the tip, and the cap triangle joins them to end, closing the cone's base.
        for (int i = 0; i < segmentCount; i++)
        {
            if (i > 0)
            {
                current = next;
                next = Vector33.Transform(current, rotation);
            }

            Vector33 sideStart = new Vector33(current.X + end.X, current.Y + end.Y, current.Z + end.Z);
            Vector33 sideEnd = new Vector33(next.X + end.X, next.Y + end.Y, next.Z + end.Z);
            Vector33 sideTip = new Vector33(tip);
            Vector33 capStart = new Vector33(current.X + end.X, current.Y + end.Y, current.Z + end.Z);
            Vector33 capCenter = new Vector33(end);
            Vector33 capEnd = new Vector33(next.X + end.X, next.Y + end.Y, next.Z + end.Z);

            Triangle6 side = new Triangle6(sideStart, sideEnd, sideTip, color, Guid.Empty, 0);
            Triangle6 cap = new Triangle6(capStart, capCenter, capEnd, color, Guid.Empty, 0);
            side.IsEnabled = true;
            cap.IsEnabled = true;
            triangles.Add(side);
            triangles.Add(cap);
        }

        return triangles;
    }
}
