/*
 * Holds a sliced model as closed 2D contours stacked by height and draws, picks, splits and
 * measures it. Layers map each height to its contours, and the other members read them: Begin
 * hands them to a PathRenderer2, ComputeBounds turns them into a bounding box and a total point
 * count, and SplitIntoLayers regroups them into separate displays. The stored point count also
 * serves as the pick id and triangle-id count. Begin must run before any draw; Render calls it
 * again whenever the renderer is missing or BufferDirty is set.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

[FileType(FCore.io.FTypes.FGeometryCurvesDisplay)]
internal sealed class CurvesDisplay : MeshModel, ISerializableSettings {
    private int layerCount;

    /// <summary>
    /// Span groups keyed by a float; in this class they are only stored, cloned through the base
    /// class and serialized.
    /// </summary>
    private System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> primaryGroups;

    private System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> secondaryGroups;

    /// <summary>
    /// Height of each layer mapped to that layer's closed contours; SortedDictionary keeps heights
    /// ascending, so First() is the lowest layer.
    /// </summary>
    private System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> layers;

    /// <summary>
    /// Created lazily in Begin and set to null on clones, so each instance builds its own renderer.
    /// </summary>
    private PathRenderer2 pathRenderer;

    /// <summary>
    /// Half of the profile layer thickness, passed to the slice overlay; Begin only sets it when
    /// the lowest layer sits at 0 or at one layer thickness, and otherwise it keeps its earlier
    /// value (0 at first).
    /// </summary>
    private float halfLayerThickness;

    public CurvesDisplay(int count) : base(SKColors.Black) {
        SetLayers(new System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>>());
        SetVertices(new Vector33[0]);
        SetTriangles(new Triangle2[0]);
        DisplayOptions = new GumballOptions(true, false, false, false);
        DisplayOptions.SecondarySecond = true;
        DisplayOptions.PrimarySecond = false;
        // The count is overwritten by ComputeBounds with the total number of contour points.
        SetLayerCount(count);
    }

    public override int GetPickId() {
        return GetLayerCount();
    }

    public int GetLayerCount() {
        return layerCount;
    }

    public void SetLayerCount(int value) {
        layerCount = value;
    }

    public System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> GetPrimaryGroups() {
        return primaryGroups;
    }

    public void SetPrimaryGroups(System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> value) {
        primaryGroups = value;
    }

    public System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> GetSecondaryGroups() {
        return secondaryGroups;
    }

    public void SetSecondaryGroups(System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> value) {
        secondaryGroups = value;
    }

    public System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> GetLayers() {
        return layers;
    }

    public void SetLayers(System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> value) {
        layers = value;
    }

    public short PropertyCount => 4;

    /// <summary>
    /// Write order here must match the read order in Deserialize: count, primary groups, secondary
    /// groups, layers.
    /// </summary>
    public void Serialize(SettingsWriter writer) {
        if (!SerializationHelper.ForceSerialization) {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write(GetLayerCount());
        writer.Write(GetPrimaryGroups());
        writer.Write(GetSecondaryGroups());
        writer.Write(GetLayers());
    }

    public void Deserialize(IValueReader reader) {
        if (!SerializationHelper.ForceSerialization) {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);
        SetLayerCount(reader.ReadInt());
        SetPrimaryGroups(reader.ReadSpanMap());
        SetSecondaryGroups(reader.ReadSpanMap());
        // With depth 0 the layers are not read, so they keep their current value (an empty map
        // after the constructor).
        if (SerializationHelper.Depth == 0) {
            return;
        }

        SetLayers(reader.ReadTriangleMap());
    }

    public CurvesDisplay Clone8() {
        return (CurvesDisplay)CloneCore();
    }

    protected override MeshModel CloneCore() {
        CurvesDisplay clone = (CurvesDisplay)base.CloneCore();
        // Copies the height-to-list entries into a new map; the contour lists themselves are the
        // same objects the source holds.
        clone.SetLayers(new System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>>(GetLayers()));
        clone.pathRenderer = null;
        return clone;
    }

    /// <summary>
    /// Points of all contours are numbered one after another, starting at the pick mask. With mask
    /// 100 and contours of 4 and 6 points, the first covers 100–103 and the second 104–109, so
    /// index 105 returns the second contour and its height. Returns null and height -1 when no
    /// contour holds the index.
    /// </summary>
    public Vector2F[] FindSegmentAt(uint index, out float height) {
        uint offset = GetPickMask();
        foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in GetLayers()) {
            foreach (Vector2F[] contour in layer.Value) {
                // The sum is done in 64 bits so offset plus length cannot wrap around past
                // uint.MaxValue.
                if (index >= offset && (long)index < (long)((ulong)offset + (ulong)contour.Length)) {
                    height = layer.Key;
                    return contour;
                }

                offset += (uint)contour.Length;
            }
        }

        height = -1f;
        return null;
    }

    public override int GetTriangleIdCount() {
        return GetLayerCount();
    }

    public override void Begin() {
        if (pathRenderer == null) {
            pathRenderer = new PathRenderer2(EncodedStringTable.LookupString(-2032476716));
        }

        pathRenderer.SetPolygons(GetLayers(), GetLayerCount());
        pathRenderer.Process();
        if (GetLayers().Count > 0) {
            System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> firstLayer = GetLayers().First();
            float height = firstLayer.Key;
            float thickness = SceneState.GetPrintProfile().LayerThickness / 1000f;
            // Thickness is divided by 1000 before the compare. With thickness 0.05 and a lowest
            // height of 0.05 the ratio is 1 and the half becomes 0.025; a lowest height of 0.1
            // gives ratio 2 and leaves the field unchanged.
            if (height == 0f || Math.Abs(height / thickness - 1f) < 0.001f) {
                halfLayerThickness = thickness / 2f;
            }
        }

        BufferDirty = false;
    }

    public override void Render(System.Nullable<DrawOptions> options = null, ImageHolder image = null) {
        if (pathRenderer == null || BufferDirty) {
            Begin();
        }

        // While slicing is active only the overlay is drawn, and the normal colour passes are
        // skipped.
        if (SceneState.sliceActive) {
            DrawOverlay();
            return;
        }

        // During a live transform the paths are drawn twice: once at the combined transform in
        // selection or own colour, and once at the current render transform in gray.
        if (SceneState.objectSelection.IsTransforming && PendingTransform != Matrix42.Identity && !SceneState.sliceVisible) {
            ServiceRegistry.GetCamera().ApplyMove(GetCombinedTransform(), IsSelected() ? DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor) : DrawingHelpers.ToNormalizedRgba(GetColor()), false);
            pathRenderer?.Draw();
            ServiceRegistry.GetCamera().ApplyMove(GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(SKColors.Gray), false);
            pathRenderer?.Draw();
        } else {
            ServiceRegistry.GetCamera().ApplyMove(GetRenderTransform(false), IsSelected() ? DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor) : DrawingHelpers.ToNormalizedRgba(GetColor()), true);
            pathRenderer?.Draw();
        }

        ServiceRegistry.ResetLog();
    }

    /// <summary>
    /// Draws the paths into the pick layer at the render transform; Begin must already have created
    /// pathRenderer, because this call does not check it.
    /// </summary>
    public override void ClearPick() {
        ServiceRegistry.GetCollision().ApplyState(GetRenderTransform(false), RenderLayer.Pick, this);
        pathRenderer.Draw();
        ServiceRegistry.GetCollision().OnLoad();
    }

    public void DrawOverlay() {
        ServiceRegistry.GetPhysics().ApplyView(GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(GetColor()), 1f, halfLayerThickness);
        pathRenderer.Draw();
        ServiceRegistry.GetPhysics().ResetScale();
    }

    public override void End() {
        pathRenderer?.End();
        base.End();
    }

    /// <summary>
    /// Groups contours into connected stacks, layer by layer, and returns one display per stack.
    /// Cancelling returns the result list before it is filled, which is an empty list.
    /// </summary>
    public static System.Collections.Generic.List<CurvesDisplay> SplitIntoLayers(CurvesDisplay source, System.Func<bool> cancelRequested) {
        System.Collections.Generic.List<CurvesDisplay> result = new System.Collections.Generic.List<CurvesDisplay>();
        System.Collections.Generic.List<LayerStack> stacks = new System.Collections.Generic.List<LayerStack>();
        System.Collections.Generic.List<LayerStack> touchingStacks = new System.Collections.Generic.List<LayerStack>();
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        float offset = 0f;
        int layerIndex = 0;
        foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in source.GetLayers()) {
            if (cancelRequested != null && cancelRequested()) {
                return result;
            }

            // Every contour of the lowest layer starts a stack of its own.
            if (layerIndex == 0) {
                foreach (Vector2F[] contour in layer.Value) {
                    Chunk chunk = new Chunk(contour.Select((Vector2F point) => new DoublePoint(point.X, point.Y)).ToList(), layer.Key, 0, false, layerIndex, false, Guid.Empty, Guid.Empty, offset);
                    LayerStack stack = new LayerStack();
                    stack.AddLayer(chunk);
                    stacks.Add(stack);
                }
            } else {
                foreach (Vector2F[] contour in layer.Value) {
                    touchingStacks.Clear();
                    Chunk chunk = new Chunk(contour.Select((Vector2F point) => new DoublePoint(point.X, point.Y)).ToList(), layer.Key, 0, false, layerIndex, false, Guid.Empty, Guid.Empty, offset);
                    // A stack is linked to the chunk only if the chunk passes Overlaps against the
                    // stack's Z range and one of that stack's chunks from the directly preceding
                    // layer index overlaps it with a shape relation other than None.
                    foreach (LayerStack stack in stacks) {
                        if (!chunk.Overlaps(stack.MinZ, stack.MaxZ)) {
                            continue;
                        }

                        foreach (Chunk below in stack.GetLayers().Where((Chunk candidate) => candidate.LayerIndex == layerIndex - 1)) {
                            if (below.Overlaps(chunk) && GeometryHelpers2.ClassifyShapeRelation(chunk, below, false) != ShapeRelation.None) {
                                touchingStacks.Add(stack);
                                break;
                            }
                        }
                    }

                    // No link starts a new stack, one link extends that stack, and two or more
                    // links merge all linked stacks and the chunk into a single new stack. The
                    // merge is how separate pillars that join higher up end as one part.
                    if (touchingStacks.Count == 0) {
                        LayerStack newStack = new LayerStack();
                        newStack.AddLayer(chunk);
                        stacks.Add(newStack);
                    }
                    else if (touchingStacks.Count == 1) {
                        touchingStacks[0].AddLayer(chunk);
                    }
                    else {
                        LayerStack mergedStack = new LayerStack();
                        mergedStack.AddLayer(chunk);
                        foreach (LayerStack touching in touchingStacks) {
                            mergedStack.AddLayers(touching.GetLayers());
                            stacks.Remove(touching);
                        }

                        stacks.Add(mergedStack);
                    }
                }
            }

            ProgressReporter.ReportProgress(layerIndex++, source.GetLayers().Count, LocalizedStrings.LocalizedText1553());
        }

        foreach (LayerStack stack in stacks) {
            // The count passed here is replaced when ComputeBounds recounts the points below.
            CurvesDisplay display = new CurvesDisplay(stack.GetTotalPointCount());
            display.SetLayers(new System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>>());
            display.MainTransform = source.MainTransform;
            foreach (Chunk chunk in stack.GetLayers()) {
                float key = (float)chunk.Height;
                Vector2F[] contour = new Vector2F[chunk.Points.Count];
                for (int i = 0; i < chunk.Points.Count; i++) {
                    contour[i].X = (float)chunk.Points[i].X;
                    contour[i].Y = (float)chunk.Points[i].Y;
                }

                // Chunks at the same height are gathered under one key, so the order within a
                // layer follows the stack's chunk order.
                if (display.GetLayers().ContainsKey(key)) {
                    display.GetLayers()[key].Add(contour);
                }
                else {
                    display.GetLayers().Add(key, new System.Collections.Generic.List<Vector2F[]> { contour });
                }
            }

            if (display.GetLayers().Count > 0) {
                display.ComputeBounds();
                result.Add(display);
            }
        }

        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032477146), stopwatch);
        return result;
    }

    /// <summary>
    /// Drops empty layers and shifts the later contours down to the freed heights, copying each
    /// contour array. With heights 0.2 (empty), 0.4 and 0.6, the contours of 0.4 end up at 0.2 and
    /// those of 0.6 at 0.4. When no layer is empty, the method returns a new empty map and sets
    /// trimmed to false.
    /// </summary>
    public static System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> TrimEmptyLayers(System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> source, out bool trimmed) {
        System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>> sortedDictionary = new System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2F[]>>();
        bool hasEmptyLayer = false;
        foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in source) {
            if (layer.Value.Count == 0) {
                hasEmptyLayer = true;
                break;
            }
        }

        if (!hasEmptyLayer) {
            trimmed = false;
            return sortedDictionary;
        }

        // The queue holds the heights still waiting to be filled; each non-empty layer takes the
        // oldest of them, which is its own height only while nothing earlier was empty.
        System.Collections.Generic.Queue<float> queue = new System.Collections.Generic.Queue<float>();
        foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in source) {
            queue.Enqueue(layer.Key);
            if (layer.Value.Count > 0) {
                float key = queue.Dequeue();
                System.Collections.Generic.List<Vector2F[]> list = new System.Collections.Generic.List<Vector2F[]>();
                foreach (Vector2F[] contour in layer.Value) {
                    list.Add(contour.ToArray());
                }

                sortedDictionary.Add(key, list);
            }
        }

        trimmed = true;
        return sortedDictionary;
    }

    /// <summary>
    /// Also resets and recounts the layer count as the total number of contour points across all
    /// layers.
    /// </summary>
    public void ComputeBounds() {
        Vector33 upper = new Vector33(float.MinValue);
        Vector33 lower = new Vector33(float.MaxValue);
        SetLayerCount(0);
        foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in GetLayers()) {
            foreach (Vector2F[] contour in layer.Value) {
                foreach (Vector2F point in contour) {
                    upper.X = Math.Max(point.X, upper.X);
                    upper.Y = Math.Max(point.Y, upper.Y);
                    upper.Z = Math.Max(layer.Key, upper.Z);
                    lower.X = Math.Min(point.X, lower.X);
                    lower.Y = Math.Min(point.Y, lower.Y);
                    lower.Z = Math.Min(layer.Key, lower.Z);
                }

                SetLayerCount(GetLayerCount() + contour.Length);
            }
        }

        // The Z range always starts at 0. The top gains a full layer height when the lowest key is
        // 0 and half a layer height otherwise; with height 0.1 and a top key of 1.0, upper Z is
        // 1.1 or 1.05.
        if (GetLayers().Keys.Count > 0) {
            if (GetLayers().Keys.First() == 0f) {
                lower.Z = 0f;
                upper.Z += SceneState.GetPrintProfile().GetLayerHeight();
            }
            else {
                lower.Z = 0f;
                upper.Z += 0.5f * SceneState.GetPrintProfile().GetLayerHeight();
            }
        }

        SetBounds(new BoundingBox2(lower, upper));
    }

    /// <summary>
    /// Cached until SignedVolumeDirty is set again. Each contour adds its signed area times the
    /// layer height, so a 10 by 10 square at height 0.1 adds ±10, the sign depending on winding.
    /// </summary>
    public override float ComputeSignedVolume() {
        if (SignedVolumeDirty) {
            float volume = 0f;
            SignedVolumeDirty = false;
            float layerHeight = SceneState.GetPrintProfile().GetLayerHeight();
            foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2F[]>> layer in GetLayers()) {
                foreach (Vector2F[] contour in layer.Value) {
                    volume += GeometryHelpers2.SignedArea(contour) * layerHeight;
                }
            }

            SetSignedVolume(volume);
        }

        return GetSignedVolume();
    }

    public override float ComputeVolume() {
        return base.ComputeVolume();
    }
}
