/*
 * Runs a background slice analysis for one part and draws its results over the scene: z minima,
 * cups, islands, intersecting supports, large cross sections, shallow parts and a raster preview.
 * Refresh starts a SupportGenerator2 run through StartSlicing. When the run succeeds,
 * OnSlicingFinished passes it to ApplySliceResult, which turns this part's entries into point
 * lists transformed by the part's first mesh. Draw uploads each list to its renderer the first
 * time it is drawn, then draws it in the color from settings; Dispose releases and recreates the
 * renderers so fresh data is uploaded again. IsSlicing hides the overlays and preview while a run
 * is active, and restartPending lets a Refresh during a run abort it and start over when the
 * callback fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

public sealed partial class SliceAnalysisOverlay : IDisposable
{
    /// <summary>
    /// Set by StartSlicing and cleared by OnSlicingFinished unless a restart is pending; while set,
    /// Draw draws nothing and both preview getters return null.
    /// </summary>
    public bool IsSlicing; //isCalculating
    public bool ForceDisplay;
    private List<Vector3> flatZMinima;
    private List<Vector3> zMinima; //zMinima
    private List<List<Vector3>> cups; //cups
    private List<List<Vector3>> islands; //islands
    private List<List<Vector3>> largeCrossSections; //largebuildareas
    private List<Vector3> firstLayerIslandPoints;
    private List<List<Vector3>> intersectingSupports; //plat de support intersect
    private List<ShallowPart> shallowParts;
    private byte[] raster; //heatmap
    private SliceHeader rasterInfo;
    public bool IsExcluded;
    private ContourRenderer cupRenderer; //glcups
    private ContourRenderer islandRenderer; //glislands
    private ContourRenderer largeCrossSectionRenderer; //gllargebuildarea
    private PointRenderer firstLayerIslandRenderer; //glislands level 0
    private PointRenderer zMinimaRenderer; //glZMinima
    private ContourRenderer intersectingSupportRenderer; //glifsupports
    private ShallowPartsRenderer shallowPartsRenderer;
    private GlTexture rasterTexture; //gl heatmap
    /// <summary>
    /// These three count result groups, not contour lists, and Dispose resets all of them to zero.
    /// </summary>
    private int cupCount;
    private int islandCount;
    private int largeCrossSectionCount;
    private SupportGenerator2 generator;
    private RenderContext renderContext;
    /// <summary>
    /// Set when Refresh arrives during a run, so OnSlicingFinished starts a new run instead of
    /// applying the aborted one; CancelSlicing clears it.
    /// </summary>
    private bool restartPending;
    /// <summary>
    /// Built with a null owner. Refresh feeds it this part's group and the other loaded models'
    /// groups, and Draw draws its labels.
    /// </summary>
    private ObjectOverlay collisions = new ObjectOverlay(null); //faces cutting another part

    public SliceAnalysisOverlay(RenderContext context)
    {
        // The context is kept for later runs: StartSlicing passes it to the generator, and
        // ApplySliceResult looks up results by its Id and transforms points by its first mesh.
        renderContext = context;
        CreateRenderers();
    }

    public SliceAnalysisOverlay CloneForObject(RenderContext context)
    {
        // The copy gets its own renderers, so its lists upload on its first Draw. Slicing state,
        // generator, restartPending, collision overlay and raster texture are not carried over, so
        // HasPreviewData is false on the copy.
        var copy = new SliceAnalysisOverlay(context);
        copy.CreateRenderers();
        copy.IsExcluded = IsExcluded;
        copy.cupCount = cupCount;
        copy.islandCount = islandCount;
        copy.largeCrossSectionCount = largeCrossSectionCount;
        copy.ForceDisplay = ForceDisplay;
        if (zMinima != null)
        {
            // The outer lists and each inner point list are copied, so editing the copy's lists
            // leaves the source's lists unchanged.
            copy.zMinima = zMinima.ToList();
        }

        if (flatZMinima != null)
        {
            copy.flatZMinima = flatZMinima.ToList();
        }

        if (firstLayerIslandPoints != null)
        {
            copy.firstLayerIslandPoints = firstLayerIslandPoints.ToList();
        }

        if (cups != null)
        {
            copy.cups = new List<List<Vector3>>();
            foreach (var cup in cups)
            {
                copy.cups.Add(cup.ToList());
            }
        }

        if (islands != null)
        {
            copy.islands = new List<List<Vector3>>();
            foreach (var citry in islands)
            {
                copy.islands.Add(citry.ToList());
            }
        }

        if (intersectingSupports != null)
        {
            copy.intersectingSupports = new List<List<Vector3>>();
            foreach (var c in intersectingSupports)
            {
                copy.intersectingSupports.Add(c.ToList());
            }
        }

        if (shallowParts != null)
        {
            copy.shallowParts = new List<ShallowPart>();

            // Shallow parts are added as they are, not rebuilt.
            foreach (var part in shallowParts)
            {
                copy.shallowParts.Add(part);
            }
        }

        if (largeCrossSections != null)
        {
            copy.largeCrossSections = new List<List<Vector3>>();
            foreach (var z in largeCrossSections)
            {
                copy.largeCrossSections.Add(z.ToList());
            }
        }

        if (raster != null)
        {
            // The raster bytes are copied together with their header, but no texture is built for
            // them here.
            copy.raster = raster.ToArray();
            copy.rasterInfo = rasterInfo;
        }

        return copy;
    }

    private void CreateRenderers()
    {
        // Dispose calls this again after releasing the old renderers, which leaves every renderer
        // not uploaded.
        cupRenderer = new ContourRenderer(ResourceStrings.GetString(1582455077));
        islandRenderer = new ContourRenderer(ResourceStrings.GetString(1582455262));
        firstLayerIslandRenderer = new PointRenderer(ResourceStrings.GetString(1582455244));
        zMinimaRenderer = new PointRenderer(ResourceStrings.GetString(1582455284));
        intersectingSupportRenderer = new ContourRenderer(ResourceStrings.GetString(1582455275));
        shallowPartsRenderer = new ShallowPartsRenderer(ResourceStrings.GetString(1582455183));
        largeCrossSectionRenderer = new ContourRenderer(ResourceStrings.GetString(1582455224));
    }

    public bool ShouldRender()
    {
        // Returns false when every analysis setting is off and ForceDisplay is off. Otherwise both
        // the analysis and overlay commands must be checked; for example, only ShowCups on with
        // both commands checked gives true.
        if (!AppSettings.Current().ShowLargeCrossSections && !AppSettings.Current().CalculateShallowParts && !AppSettings.Current().ShowCups &&
            !AppSettings.Current().ShowZMinima && !AppSettings.Current().ShowIslands && !ForceDisplay && !AppSettings.Current().DrawPrintibility &&
            !AppSettings.Current().CalculateExactPartSupportCollision)
        {
            return false;
        }

        if (!CommandRegistry.AnalysisCommand.IsChecked())
        {
            return false;
        }

        return CommandRegistry.OverlayCommand.IsChecked();
    }

    public int GetCupCount()
    {
        // The list decides, not the count. StartSlicing nulls the lists without resetting the
        // counts, so during a run these getters return 0 while the stored count keeps its old
        // value until Dispose.
        if (cups == null)
        {
            return 0;
        }

        return cupCount;
    }

    public int GetLargeCrossSectionCount()
    {
        if (largeCrossSections == null)
        {
            return 0;
        }

        return largeCrossSectionCount;
    }

    public int GetIslandCount()
    {
        if (islands == null)
        {
            return 0;
        }

        return islandCount;
    }

    /// <summary>
    /// Returns 1 whenever the last applied result had an entry for this part, even an empty one,
    /// and 0 otherwise.
    /// </summary>
    public int HasIntersectingSupports()
    {
        if (intersectingSupports == null)
        {
            return 0;
        }

        return 1;
    }

    public bool ShouldShowIslands()
    {
        // An excluded part never shows islands, even with ForceDisplay set.
        if (IsExcluded)
        {
            return false;
        }

        return AppSettings.Current().ShowIslands || ForceDisplay;
    }

    public bool HasPreviewData()
    {
        // Preview data needs both the texture built in ApplySliceResult and the raster bytes.
        if (rasterTexture != null)
        {
            return raster != null;
        }

        return false;
    }

    public SliceHeader? GetPreviewSettings()
    {
        // While a run is active, the previous header is withheld by returning null; GetPreviewMesh
        // does the same for the texture.
        if (IsSlicing)
        {
            return null;
        }

        return rasterInfo;
    }

    public GlTexture? GetPreviewMesh()
    {
        if (IsSlicing)
        {
            return null;
        }

        return rasterTexture;
    }

    public void Draw(RenderContext context)
    {
        // This return comes before the collision labels, so nothing of the overlay is drawn during
        // a run.
        if (IsSlicing)
        {
            return;
        }

        if (AppSettings.IsSuspended())
        {
            return;
        }

        // The faces that cut another part, drawn in red as the scene layer's parts draw theirs.
        collisions.DrawLabels(collisions.GetOwner());
        // The collision labels are drawn before this check, so they still show when the analysis
        // overlay is switched off.
        if (!ShouldRender())
        {
            return;
        }

        // Every overlay is drawn with the transform of the part's first mesh.
        Matrix4 transform = context.Meshes().First().GetTransform(false);
        if (zMinima != null)
        {
            if (AppSettings.Current().ShowZMinima)
            {
                // Each renderer uploads only once. New results reach it only because
                // ApplySliceResult calls Dispose, which replaces the renderers with ones that are
                // not uploaded.
                if (!zMinimaRenderer.IsUploaded())
                {
                    zMinimaRenderer.Upload(zMinima.ToArray());
                }

                // Z minima are drawn before depth testing is enabled below, and are not shown by
                // ForceDisplay alone.
                zMinimaRenderer.Draw(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().ZMinimaColor), 20f);
            }
        }

        // Depth testing is enabled for the remaining overlays and disabled again at the end. The
        // early returns above all happen before it is enabled, so they leave the state untouched.
        AppHost.Gl().Enable(BufferBinding.DepthTest);
        if (cups != null)
        {
            if (AppSettings.Current().ShowCups || ForceDisplay)
            {
                if (!cupRenderer.IsUploaded())
                {
                    cupRenderer.Upload(cups);
                }

                Graphics2.Instance().Begin(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().CupColor), false);
                cupRenderer.Draw();
                Graphics2.Instance().End();
            }
        }

        if (islands != null)
        {
            if (AppSettings.Current().ShowIslands || ForceDisplay)
            {
                // With ShowIslandsOnlyFirstLayer, only the first point of each lowest-layer
                // contour is drawn, as a point, instead of the full island contours.
                if (AppSettings.Current().ShowIslandsOnlyFirstLayer)
                {
                    if (!firstLayerIslandRenderer.IsUploaded())
                    {
                        firstLayerIslandRenderer.Upload(firstLayerIslandPoints.ToArray());
                    }

                    firstLayerIslandRenderer.Draw(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().IslandColor), 20f);
                }
                else
                {
                    if (!islandRenderer.IsUploaded())
                    {
                        islandRenderer.Upload(islands);
                    }

                    Graphics2.Instance().Begin(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().IslandColor), false);
                    islandRenderer.Draw();
                    Graphics2.Instance().End();
                }
            }
        }

        if (intersectingSupports != null)
        {
            if (AppSettings.Current().CalculateExactPartSupportCollision || ForceDisplay)
            {
                if (!intersectingSupportRenderer.IsUploaded())
                {
                    intersectingSupportRenderer.Upload(intersectingSupports);
                }

                Graphics2.Instance().Begin(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().IntersectingSupportColor), false);
                intersectingSupportRenderer.Draw();
                Graphics2.Instance().End();
            }
        }

        if (largeCrossSections != null)
        {
            if (AppSettings.Current().ShowLargeCrossSections || ForceDisplay)
            {
                if (!largeCrossSectionRenderer.IsUploaded())
                {
                    largeCrossSectionRenderer.Upload(largeCrossSections);
                }

                Graphics2.Instance().Begin(transform, BitmapHelpers.ToNormalizedColor(AppSettings.Current().LargeCrossSectionColor), false);
                largeCrossSectionRenderer.Draw();
                Graphics2.Instance().End();
            }
        }

        if (shallowParts != null)
        {
            // Unlike the contour overlays, shallow parts are not shown by ForceDisplay alone.
            if (AppSettings.Current().CalculateShallowParts)
            {
                if (!shallowPartsRenderer.IsUploaded())
                {
                    // The color is fixed at upload time, so a changed setting only shows once the
                    // renderer has been recreated by Dispose.
                    shallowPartsRenderer.Upload(shallowParts, BitmapHelpers.ToNormalizedRgb(AppSettings.Current().ShallowPartsColor));
                }

                shallowPartsRenderer.Draw(transform);
            }
        }

        AppHost.Gl().Disable(BufferBinding.DepthTest);
    }

    public void Refresh(RenderContext context)
    {
        if (AppSettings.IsSuspended())
        {
            return;
        }

        // With collision detection on, the faces of the part that cut another of the window's
        // parts, found by the scene layer's overlay on the parts as groups (faces in order);
        // off, none, and no copy of the part is made or kept.
        collisions.Update(AppSettings.Current().CollisionDetection ? AutoSupportJob.ToGroup(context) : null, AppSettings.LoadedModels.Where(other => other != context).Select(other => AutoSupportJob.ToGroup(other)));
        // The collision overlay is updated before these checks, so it follows model changes even
        // when no analysis run starts.
        if (!ShouldRender())
        {
            return;
        }

        // Only a context whose ObjectType is 0 starts an analysis.
        if (context.ObjectType() != 0)
        {
            return;
        }

        // Forced display alone does not start a run; one of cups, islands, large cross sections or
        // printability must also be on.
        if (ForceDisplay && !AppSettings.Current().ShowCups && !AppSettings.Current().ShowIslands && !AppSettings.Current().ShowLargeCrossSections &&
            !AppSettings.Current().DrawPrintibility)
        {
            return;
        }

        // Besides analysis and overlay, auto analyze must be checked, so a Refresh with auto
        // analyze off changes nothing but collisions.
        if (!CommandRegistry.AnalysisCommand.IsChecked() || !CommandRegistry.OverlayCommand.IsChecked() ||
            !CommandRegistry.AutoAnalyzeCommand.IsChecked())
        {
            return;
        }

        // A refresh during a run aborts the run and marks a restart. The callback then starts a
        // new run with the current settings instead of applying the partial result.
        if (IsSlicing)
        {
            generator?.Abort();
            restartPending = true;
            return;
        }

        StartSlicing();
    }

    public void CancelSlicing()
    {
        if (!IsSlicing)
        {
            return;
        }

        // Clearing restartPending makes the abort's callback finish normally instead of starting
        // another run.
        generator?.Abort();
        restartPending = false;
    }

    private void StartSlicing()
    {
        if (AppHost.IsClosing)
        {
            return;
        }

        if (AppSettings.IsSuspended())
        {
            return;
        }

        // Old results are cleared so the getters and Draw see nothing during the run. zMinima and
        // shallowParts are not cleared here; they change only when a new result has entries for
        // this part.
        cups = null;
        islands = null;
        flatZMinima = null;
        firstLayerIslandPoints = null;
        intersectingSupports = null;
        largeCrossSections = null;
        raster = null;
        // ForceDisplay is switched off at the start of every run.
        ForceDisplay = false;
        IsSlicing = true;
        // The generator gets only this part's context and the callback. Which analyses it runs is
        // read from the settings at this moment, so later setting changes take effect only on the
        // next run.
        generator = new SupportGenerator2(null, OnSlicingFinished, new List<RenderContext> { renderContext }, AppSettings.Current().ShowCups,
            AppSettings.Current().ShowIslands, false,
            AppSettings.Current().CalculateExactPartSupportCollision, AppSettings.Current().CalculateShallowParts,
            AppSettings.Current().ShowLargeCrossSections, AppSettings.Current().DrawPrintibility);
        generator.SetSilent(true);
        generator.Run(false);
    }

    private void OnSlicingFinished(bool cancelled, string error)
    {
        // A pending restart discards this run's result and keeps IsSlicing set; StartSlicing then
        // replaces the generator reference.
        if (restartPending)
        {
            restartPending = false;
            IsSlicing = true;
            StartSlicing();
            return;
        }

        // Results are applied only when the run was not cancelled and reported no error; otherwise
        // the lists cleared by StartSlicing stay null.
        if (!cancelled && string.IsNullOrEmpty(error))
        {
            ApplySliceResult(generator);
        }

        generator = null;
        IsSlicing = false;
        // The status bar is set to Ready unless the loop finds an object whose overlay is still
        // slicing and equals this one.
        var o = false;
        foreach (var objectsFStl in AppSettings.Objects)
        {
            if (objectsFStl.SliceAnalysis?.IsSlicing ?? false)
            {
                if (objectsFStl.SliceAnalysis.Equals(this))
                {
                    o = true;
                }
            }
        }

        if (!o)
        {
            AppHost.StatusBar().SetState(ValidationResult.Ready);
        }

        // A ChangedMessage is published after every finished run, whether or not its result was
        // applied.
        EventBus.Instance().Publish<ChangedMessage>(new ChangedMessage(true, true, false, false, false, true));
    }

    public void ApplySliceResult(SupportGenerator2 result)
    {
        // Dispose runs first, so the counters below start from zero and the next Draw uploads the
        // new lists into fresh renderers.
        Dispose();
        if (result.IsSolidByPart != null)
        {
            if (result.IsSolidByPart.ContainsKey(renderContext.Id))
            {
                IsExcluded = result.IsSolidByPart[renderContext.Id];
            }
        }

        if (result.RegionsByPart != null)
        {
            if (result.RegionsByPart.ContainsKey(renderContext.Id))
            {
                // Each valid span whose Start.Z is above 0.001 keeps its End point. For example, a
                // span with Start.Z 0.0005 is dropped, while one with Start.Z 0.002 adds its End.
                zMinima = (from span in result.RegionsByPart[renderContext.Id]
                    where span.IsValid && (span.Start.Z > 0.001f)
                    select span.End).ToList();
            }
        }

        var mesh = renderContext.Meshes().First();
        if (result.ShellsByPart != null)
        {
            if (result.ShellsByPart.ContainsKey(renderContext.Id))
            {
                // cupCount counts layer groups while cups gets one list per contour. For example,
                // two groups with three contours each give cupCount 2 and six lists, each point
                // taking its contour's Z before the mesh transform.
                cups = new List<List<Vector3>>();
                cupCount = 0;
                foreach (var layerGroup in result.ShellsByPart[renderContext.Id])
                {
                    cupCount++;
                    foreach (var contour in layerGroup.Contours)
                    {
                        var points = new List<Vector3>(contour.Points.Count);
                        foreach (var point in contour.Points)
                        {
                            points.Add(mesh.TransformPoint(new Vector3((float)point.X,
                                (float)point.Y, (float)contour.Z)));
                        }

                        cups.Add(points);
                    }
                }
            }
        }

        if (result.ClustersByPart != null)
        {
            if (result.ClustersByPart.ContainsKey(renderContext.Id))
            {
                islandCount = 0;
                islands = new List<List<Vector3>>();
                firstLayerIslandPoints = new List<Vector3>();
                foreach (var group in result.ClustersByPart[renderContext.Id])
                {
                    islandCount++;

                    // Contours are sorted by Z, and those at the lowest Z add their first point to
                    // firstLayerIslandPoints. For example, Z values 0.1, 0.1 and 0.2 give two
                    // first-layer points and three island lists. A group with no shapes still
                    // raises islandCount.
                    var list = group.Shapes.OrderBy((Contour x) => x.Z).ToList();
                    if (list.Count != 0)
                    {
                        var num = list.First().Z;
                        foreach (var contour in group.Shapes.OrderBy((Contour x) => x.Z))
                        {
                            if (contour.Z == num && contour.Points.Count > 0)
                            {
                                var firstPoint = contour.Points[0];
                                firstLayerIslandPoints.Add(mesh.TransformPoint(new Vector3(
                                    (float)firstPoint.X,
                                    (float)firstPoint.Y, (float)contour.Z)));
                            }

                            var list2 = new List<Vector3>(contour.Points.Count);
                            foreach (var point in contour.Points)
                            {
                                list2.Add(mesh.TransformPoint(new Vector3(
                                    (float)point.X,
                                    (float)point.Y, (float)contour.Z)));
                            }

                            islands.Add(list2);
                        }
                    }
                }
            }
        }

        if (result.SupportPartsByPart != null)
        {
            if (result.SupportPartsByPart.ContainsKey(renderContext.Id))
            {
                intersectingSupports = new List<List<Vector3>>();
                foreach (var collection in result.SupportPartsByPart[renderContext.Id])
                {
                    foreach (var contour in collection.Elements)
                    {
                        var list3 = new List<Vector3>(contour.Points.Count);
                        foreach (var point in contour.Points)
                        {
                            list3.Add(mesh.TransformPoint(new Vector3(
                                (float)point.X,
                                (float)point.Y, (float)contour.Z)));
                        }

                        intersectingSupports.Add(list3);
                    }
                }
            }
        }

        if (result.LargePartsByPart != null)
        {
            if (result.LargePartsByPart.ContainsKey(renderContext.Id))
            {
                largeCrossSections = new List<List<Vector3>>();
                foreach (var part in result.LargePartsByPart[renderContext.Id])
                {
                    // The increment relies on Dispose having reset the count to zero at the start
                    // of this method.
                    largeCrossSectionCount++;
                    foreach (var contour in part.Contours)
                    {
                        var list4 = new List<Vector3>(contour.Points.Count);
                        foreach (var point in contour.Points)
                        {
                            list4.Add(mesh.TransformPoint(new Vector3(
                                (float)point.X,
                                (float)point.Y, (float)contour.Z)));
                        }

                        largeCrossSections.Add(list4);
                    }
                }
            }
        }

        if (result.ShallowRunsByPart != null)
        {
            if (result.ShallowRunsByPart.ContainsKey(renderContext.Id))
            {
                shallowParts = new List<ShallowPart>();
                foreach (var part in result.ShallowRunsByPart[renderContext.Id])
                {
                    // Each shallow run's four corners are transformed by the mesh and kept as one
                    // ShallowPart.
                    shallowParts.Add(new ShallowPart(mesh.TransformPoint(part.A), mesh.TransformPoint(part.B), mesh.TransformPoint(part.C), mesh.TransformPoint(part.D)));
                }
            }
        }

        if (result.RasterByPart != null)
        {
            if (result.RasterByPart.ContainsKey(renderContext.Id))
            {
                // The raster is stored without copying. Its header is read from RasterInfoByPart
                // under the same Id, so that map must hold an entry whenever RasterByPart does.
                raster = result.RasterByPart[renderContext.Id];
                rasterInfo = result.RasterInfoByPart[renderContext.Id];
                // The texture name ends with the part's Id. The gray bytes are expanded to RGBA
                // with 255 passed as the fill value, and the header's Id and Version are passed to
                // LoadRaw as given.
                rasterTexture = new GlTexture(ResourceStrings.GetString(1582455389) + renderContext.Id);
                var rgba = BitmapHelpers.ExpandGrayToRgba(raster, 255);
                rasterTexture.LoadRaw(rgba, rasterInfo.Id, rasterInfo.Version, BufferFlags.Rgba);
            }
        }
    }

    public void Dispose()
    {
        // Only the counts and GPU resources are reset here; the point lists and raster bytes stay,
        // and new renderers are created so the overlay can still draw afterwards.
        islandCount = 0;
        cupCount = 0;
        largeCrossSectionCount = 0;
        GlResource.Release(islandRenderer);
        GlResource.Release(firstLayerIslandRenderer);
        GlResource.Release(cupRenderer);
        GlResource.Release(zMinimaRenderer);
        GlResource.Release(intersectingSupportRenderer);
        GlResource.Release(shallowPartsRenderer);
        GlResource.Release(largeCrossSectionRenderer);
        // The texture is released only if one was built. Setting it to null makes HasPreviewData
        // return false until the next result with a raster.
        if (rasterTexture != null)
        {
            GlResource.Release(rasterTexture);
        }

        rasterTexture = null;
        CreateRenderers();
    }
}
