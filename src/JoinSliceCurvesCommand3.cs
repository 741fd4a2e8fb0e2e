/*
 * Joins the sliced curves of several marked SLC, CLI or SVG parts into one new sliced document,
 * which goes onto the undo history. OnChanged runs the whole join. It needs at least two matching
 * parts. It takes each part's layers through that part's active transform and merges loops that
 * share a layer height. The new document and a registration for each contributing part go into one
 * SupportBatch, so a single undo step holds them all.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

[Image(SettingsPage.SliceCurves, "\r\n        This command allows you to join slice curves to one part. If you have sliced parts like SLC,CLI,SVG this can be used to manipulate the sliced curves. \r\n", 0)]
internal sealed class JoinSliceCurvesCommand3 : CommandBase {
    public JoinSliceCurvesCommand3() : base(ResourceStrings.GetString(1582520517)) {
        AssignLabel(ResourceStrings.GetString(1582557625));
        AssignTooltip(ResourceStrings.GetString(1582557789));
        ToolbarOrder = 1186;
        AssignCategory(ResourceStrings2.mvt());
        AssignItemType(typeof(ArrowSketch));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() {
        return ResourceStrings2.lrq() + GetHeaderText();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescriptionText() {
        return ResourceStrings2.lrr() + GetFormattedHeaderText();
    }
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        // Only models that are both marked and in one of the three sliced modes count. Any other
        // selection is ignored here, not rejected.
        List<RenderContext> parts = AppSettings.LoadedModels.Where(p => p.IsMarked()).Where(p => p.GetMode() == ItemKind3.Slc || p.GetMode() == ItemKind3.Cli || p.GetMode() == ItemKind3.Svg).ToList();
        // With no matching part, or only one, there is nothing to join. A message is logged and
        // nothing is built.
        if (parts.Count == 0) {
            AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mbx());
            return;
        }
        if (parts.Count == 1) {
            AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mrl());
            return;
        }
        Profiler.Begin();
        int pointCount = 0;
        SupportBatch batch = new SupportBatch();
        SortedDictionary<float, List<Vector2[]>> layers = new SortedDictionary<float, List<Vector2[]>>();
        foreach (RenderContext part in parts) {
            // Only a part whose mesh list is exactly one CurveGroup contributes. Any other part is
            // skipped without a registration.
            if (part.GetMeshList().Count == 1 && part.GetMeshList().First() is CurveGroup) {
                CurveGroup curves = (CurveGroup)part.GetMeshList().First();
                foreach (KeyValuePair<float, List<Vector2[]>> layer in curves.GetLayers()) {
                    // The point total is summed before transforming. The merged CurveGroup is
                    // sized from it.
                    pointCount += layer.Value.Sum(loop => loop.Length);
                    List<Vector2[]> transformedLoops = new List<Vector2[]>();
                    var point = Vector3.Zero2;
                    Vector3 rotated;
                    var matrix = curves.GetActiveTransform(false);
                    foreach (Vector2[] loop in layer.Value) {
                        Vector2[] transformed = new Vector2[loop.Length];
                        for (int i = 0; i < loop.Length; i++) {
                            point.X = loop[i].X;
                            point.Y = loop[i].Y;
                            // The layer height is used as Z, so the transform sees the true 3D
                            // position of each point. Only the rotated X and Y are kept, and the
                            // loop stays filed under its original height.
                            point.Z = layer.Key;
                            Vector3.Rotate(ref point, ref matrix, out rotated);
                            transformed[i].X = rotated.X;
                            transformed[i].Y = rotated.Y;
                        }
                        transformedLoops.Add(transformed);
                    }
                    // Loops from different parts that share a height go into one layer. For
                    // example, parts with layers {0.1, 0.2} and {0.2, 0.3} give keys 0.1, 0.2
                    // (loops from both) and 0.3, kept in ascending order by the SortedDictionary.
                    if (layers.ContainsKey(layer.Key)) {
                        layers[layer.Key].AddRange(transformedLoops);
                    }
                    else {
                        layers.Add(layer.Key, transformedLoops);
                    }
                }
                batch.Add(new FStlRegistration(part));
            }
        }
        CurveGroup merged = new CurveGroup(pointCount);
        SlcDocument document = new SlcDocument(ResourceStrings.GetString(1582373427));
        merged.SetLayers(layers);
        merged.ComputeBounds();
        document.GetMeshList().Add(merged);
        document.SetObjectNames(new List<string>());
        batch.Add(new StlItemHolder(document));
        // The batch of registrations and the new document is submitted only when HasAny() is true.
        if (batch.HasAny()) {
            AppSettings.UndoHistory.AddStep(batch, false);
        }
        Profiler.End();
    }
}
