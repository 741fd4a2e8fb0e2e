/// <summary>
/// Computes variable-thickness layers for a set of models, then gives per-layer exposure times and
/// a colour preview of those layers. CalculateLayers cuts the model height into fine slices of
/// sliceStep and records, for each slice, the steepest sloped face normal that crosses it. It turns
/// that normal into an allowed thickness using the machine's pixel width, then merges neighbouring
/// slices greedily and stores the result with SetLayers. GetLayerLimit and RenderPreview read
/// layers through GetLayers and GetCount. RenderPreview's colour scale also uses the Min and Max
/// thickness fields that CalculateLayers sets from the profile.
/// </summary>
internal sealed class AdaptiveLayerSlicer : LayerSlicerBase, IProfileManager {
    public float MinLayerThickness;
    public float MaxLayerThickness;
    /// <summary>
    /// Height of one fine slice. Allowed thicknesses are also truncated down to a multiple of this
    /// value.
    /// </summary>
    private float sliceStep = 0.001f;
    /// <summary>
    /// Read again from the current machine on each CalculateLayers call. Only its X component feeds
    /// the thickness formula.
    /// </summary>
    private Vector2 pixelSize = Vector2.Zero2;

    public AdaptiveLayerSlicer() : base(false, true, false) {
    }

    public override void CalculateLayers(System.Collections.Generic.List<RenderContext> models,
        FCore.pelleria.PrintProfile profile) {
        // The busy cursor and status are cleared at the end under the same Profiler check.
        if (Profiler.IsActive()) {
            AppHost.GetMainWindow().SetCursor(CursorKind.Wait);
            AppHost.GetStatusBar().ShowStatus(ResourceStrings2.CalculatingLayers(), ItemKind.Info, ValidationResult.Pending);
            EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage());
        }

        SetLocked(false);
        pixelSize = AppSettings.GetCurrentMachine().GetPixelSize();
        // The profile stores these values scaled by 1000. For example, 50 becomes 0.05, which
        // matches the units of sliceStep.
        MinLayerThickness = profile.AdaptiveLayerThicknessMin / 1000f;
        MaxLayerThickness = profile.AdaptiveLayerThicknessMax / 1000f;
        System.Collections.Generic.List<BatchItem> slices = new System.Collections.Generic.List<BatchItem>();
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        float height = LayerMath.GetMaxHeight(models);
        // A float.MinValue height makes the method split the machine's full Z size into uniform
        // max-thickness layers centred at (i + 0.5) * thickness. It then returns before SetLayers
        // and the LayerEvent publish.
        if (height == float.MinValue) {
            height = AppSettings.GetCurrentMachine().SizeZ;
            int layerCount = LayerMath.GetLayerCount(MaxLayerThickness, height);
            GetLayers().Clear();
            for (int i = 0; i < layerCount; i++) {
                BatchItem layer = new BatchItem(MaxLayerThickness, (i + 0.5f) * MaxLayerThickness, i);
                GetLayers().Add(layer);
            }

            return;
        }

        int sliceCount = LayerMath.GetLayerCount(sliceStep, height);
        for (int i = 0; i < sliceCount; i++) {
            // Each slice is centred at i * step + step / 2. For example, slice 3 sits at 0.0035.
            slices.Add(new BatchItem(sliceStep, i * sliceStep + 0.5f * sliceStep, i));
        }

        foreach (RenderContext model in models) {
            // Only models whose kind is 0 are scanned, and only their first mesh is used. First
            // throws if the mesh list is empty.
            if ((int) model.GetModelKind() == 0) {
                System.Diagnostics.Stopwatch meshWatch = new System.Diagnostics.Stopwatch();
                meshWatch.Start();
                Mesh mesh = System.Linq.Enumerable.First<Mesh>(model.GetMeshes());
                Vector3[] vertices = mesh.GetVertices();
                Vector3[] normals = mesh.GetNormals();
                meshWatch.Stop();
                DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582509652), meshWatch);
                int triangleCount = mesh.GetTriangleCount();
                for (int t = 0; t < triangleCount; t++) {
                    // Normals are indexed by triangle. Taking the absolute Z means upward- and
                    // downward-facing slopes count the same.
                    float slope = System.Math.Abs(normals[t].Height);
                    // Faces within 0.99999 of vertical-normal (flat tops and bottoms) are skipped.
                    // Otherwise they would drive every slice they touch to minimum thickness
                    // through the check below.
                    if (!(slope > 0.99999f)) {
                        Vector3 first = vertices[mesh.GetTriangles()[t].Indices[0]];
                        Vector3 second = vertices[mesh.GetTriangles()[t].Indices[1]];
                        Vector3 third = vertices[mesh.GetTriangles()[t].Indices[2]];
                        float top = System.Math.Max(System.Math.Max(first.Height, second.Height), third.Height);
                        float bottom = System.Math.Min(System.Math.Min(first.Height, second.Height), third.Height);
                        // The top index is clamped to the last slice. It is negative when the
                        // whole face lies below zero, and then the face is skipped. The bottom
                        // index is clamped to 0.
                        int lastSlice = System.Math.Min(LayerMath.GetLayerIndex(top, sliceStep), slices.Count - 1);
                        if (lastSlice >= 0) {
                            for (int s = System.Math.Max(0, LayerMath.GetLayerIndex(bottom, sliceStep)); s <= lastSlice; s++) {
                                // Each slice keeps the largest slope among all faces spanning it,
                                // so the steepest constraint wins.
                                slices[s].MaxNormalZ = System.Math.Max(slices[s].MaxNormalZ, slope);
                            }
                        }
                    }
                }
            }
        }

        float pixelWidth = pixelSize.X;
        foreach (BatchItem slice in slices) {
            if (slice.MaxNormalZ > 0.9999f) {
                // A nearly flat face (normal Z above 0.9999) forces the thinnest layer.
                slice.AllowedThickness = MinLayerThickness;
            } else {
                // tan(acos(nz)) is the horizontal run per unit rise, scaled by the pixel width.
                // With nz 0.5 and pixel width 0.05, this gives 1.732 * 0.05 = 0.0866. A vertical
                // wall (nz 0) gives a huge value, which the next check caps at the maximum.
                float thickness = (float) System.Math.Tan(System.Math.Acos((double) slice.MaxNormalZ)) * pixelWidth;
                if (thickness > MaxLayerThickness) {
                    slice.AllowedThickness = MaxLayerThickness;
                } else {
                    // Truncates to the slice grid, then clamps. For example, 0.0866 with step
                    // 0.001 becomes 0.086, which is then held inside the min and max bounds.
                    slice.AllowedThickness = MathUtil.Clamp((int) (thickness / sliceStep) * sliceStep, MinLayerThickness, MaxLayerThickness);
                }
            }
        }

        stopwatch.Restart();
        System.Collections.Generic.List<BatchItem> layers = new System.Collections.Generic.List<BatchItem>();
        int firstSlice = 0;
        if (profile.AdaptiveLayerThicknessSkipBottomLayers) {
            // With step 0.001 and the profile thickness stored times 1000, firstSlice equals the
            // number of fine slices the fixed bottom and transition layers cover. For example, 50
            // * 10 skips 500 slices.
            int fixedLayers = profile.GetBottomLayers(AppSettings.GetCurrentMachine().Type) + profile.TransitionLayers;
            firstSlice = (int) profile.LayerThickness * fixedLayers;
            for (int i = 0; i < fixedLayers; i++) {
                BatchItem fixedLayer = new BatchItem(profile.LayerThickness / 1000f, (0.5f + i) * profile.LayerThickness / 1000f, 0);
                layers.Add(fixedLayer);
            }
        }

        for (int i = firstSlice; i < slices.Count; i++) {
            BatchItem slice = slices[i];
            // i is 0 only when no fixed layers were added, so this seeds the list. Every later
            // iteration therefore has a last layer to merge into.
            if (i == 0) {
                layers.Add(slice);
            } else {
                BatchItem last = System.Linq.Enumerable.Last<BatchItem>(layers);
                // The 1e-05 slack absorbs float rounding. For example, 0.049 + 0.001 gives
                // 0.04999, which still fits a 0.05 limit.
                float merged = last.Thickness + slice.Thickness - 1e-05f;
                if (merged <= MaxLayerThickness && merged <= slice.AllowedThickness && merged <= last.AllowedThickness) {
                    last.Merge(slice);
                } else {
                    // A slice that starts a new layer gets its position in the layer list as its
                    // index.
                    slice.Index = layers.Count;
                    layers.Add(slice);
                }
            }
        }

        stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582509686), stopwatch);
        SetLocked(false);
        SetLayers(layers);
        if (Profiler.IsActive()) {
            AppHost.GetStatusBar().ClearStatus(ValidationResult.Pending);
            AppHost.GetMainWindow().SetCursor(CursorKind.Default);
        }

        // Published on every full calculation, after the new layers are stored.
        EventBus.GetInstance().Publish<LayerEvent>(new LayerEvent());
    }

    /// <summary>
    /// Returns the exposure for one layer index. When bottom layers are skipped, the fixed bottom
    /// and transition layers come first, so the bottom checks line up with the stored layers.
    /// </summary>
    public int GetLayerLimit(int layer, FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine) {
        if (profile.AdaptiveLayerThicknessSkipBottomLayers) {
            int bottomLayers = profile.GetBottomLayers(machine.Type);
            int transitionLayers = profile.TransitionLayers;
            if (layer < bottomLayers) {
                return profile.ExposureTimeBottom;
            }

            // Transition layers step linearly from bottom to normal exposure. With bottom 10000,
            // normal 2000 and 3 transition layers, the decrement is 8000 / 4 = 2000, giving 8000,
            // 6000 and 4000.
            if (transitionLayers > 0 && layer >= bottomLayers && layer < bottomLayers + transitionLayers) {
                int step = layer - bottomLayers + 1;
                float decrement = ((float) profile.ExposureTimeBottom - (float) profile.ExposureTime) / (1 + transitionLayers);
                return (int) (profile.ExposureTimeBottom - step * decrement);
            }
        }

        // Indexes past the stored layers fall back to the plain exposure time.
        if (GetLayers().Count <= layer) {
            return profile.ExposureTime;
        }

        if (profile.AdaptiveLayerExposureType == FCore.pelleria.AdaptiveLayerExposureType.Linear) {
            float thickness = GetLayers()[layer].Thickness;
            float minThickness = profile.AdaptiveLayerThicknessMin / 1000f;
            float maxThickness = profile.AdaptiveLayerThicknessMax / 1000f;
            int maxExposure = profile.AdaptiveLayerExposureMax;
            int minExposure = profile.AdaptiveLayerExposureMin;
            // Maps thickness linearly onto the exposure range. With min 0.02, max 0.1 and
            // thickness 0.06, the ratio is 0.5, so exposures of 1000 to 3000 give 2000.
            float ratio = (thickness - minThickness) / (maxThickness - minThickness);
            return (int) (minExposure + ratio * (maxExposure - minExposure));
        }

        if (profile.AdaptiveLayerExposureType == FCore.pelleria.AdaptiveLayerExposureType.Exponential) {
            double thickness = GetLayers()[layer].Thickness;
            double energy = profile.ExposureEnergyMachine;
            double criticalDose = profile.ExposureCriticalDose;
            double penetrationDepth = profile.ExposurePenetrationDepth;
            double overCure = 1d + profile.ExposureOverCurePercentage / 100d;
            // A zero dose or zero penetration depth returns the plain exposure time. This happens
            // before the division and exponent below.
            double dose = criticalDose * 0.0001 * penetrationDepth;
            if (dose == 0d) {
                return profile.ExposureTime;
            }

            if (penetrationDepth == 0d) {
                return profile.ExposureTime;
            }

            // Exposure grows exponentially with thickness over penetration depth and is scaled by
            // the over-cure factor. It is capped at int.MaxValue so the cast cannot overflow.
            double exposure = 1000d * System.Math.Exp(thickness / penetrationDepth) * (dose / energy) * overCure;
            if (exposure > int.MaxValue) {
                exposure = int.MaxValue;
            }

            return (int) exposure;
        }

        // Any other exposure type uses the plain exposure time.
        return profile.ExposureTime;
    }

    /// <summary>
    /// Draws one horizontal bar per layer, from the bottom up, coloured by thickness. The caller
    /// receives the new bitmap.
    /// </summary>
    public SkiaSharp.SKBitmap RenderPreview(int width, int height, SkiaSharp.SKColor background) {
        SkiaSharp.SKBitmap bitmap = BitmapHelpers.CreateBitmap(width, height);
        using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap)) {
            canvas.Clear(background);
            if (GetCount() > 0) {
                int margin = 16;
                // The height inside a 16-pixel margin is shared evenly among layers. For example,
                // a height of 232 with 100 layers gives 2 per layer, and layer 0 starts at 232 - 2
                // - 16 = 214.
                float layerHeight = (float) (height - 2 * margin) / (float) GetCount();
                // Bars stay at least one pixel tall, so they remain visible when there are many
                // layers.
                float barHeight = System.Math.Max(1f, layerHeight);
                using (SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint()) {
                    for (int i = 0; i < GetCount(); i++) {
                        // Thinner layers give a higher ratio. The ratio is kept inside 0.01 to
                        // 0.99.
                        float ratio = System.Math.Max(0.01f, System.Math.Min(0.99f,
                            (MaxLayerThickness - GetLayers()[i].Thickness) / (MaxLayerThickness - MinLayerThickness)));
                        float top = height - layerHeight * (1 + i) - margin;
                        paint.Color = BitmapHelpers.ColorFromRatio(ratio);
                        canvas.DrawRect(0f, top, width, barHeight, paint);
                    }
                }
            }
        }

        return bitmap;
    }
}
