using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;

/// <summary>
/// Adaptive layer heights (layer mode AdaptiveOnSurfaceAngle): the height is cut into fine steps,
/// each step records the steepest non-flat surface crossing it, gets the thickest layer that
/// keeps the stair-step under one pixel, and neighbouring steps are merged while the merged layer
/// stays within every limit. Bottom and transition layers can keep the normal thickness.
/// </summary>
internal class LayerSource : LayerSourceBase, ILayerSource
{
    private const float SliceStep = 0.001f;

    public override void LoadLayers(List<ObjectGroup> objects, PrintProfile profile)
    {
        List<Segment2> result = GetSlices();
        result.Clear();
        if (profile == null)
        {
            return;
        }
        float minThickness = profile.AdaptiveLayerThicknessMin / 1000f;
        float maxThickness = profile.AdaptiveLayerThicknessMax / 1000f;
        float height = ModelMath.GetMaxHeight(objects);
        Machine machine = SceneState.GetMachine();
        float pixelWidth = machine == null ? 0.05f : machine.GetPixelPitch().X;
        if (height <= 0f || maxThickness <= 0f)
        {
            return;
        }

        // Fine steps with the steepest surface normal Z met in each.
        int stepCount = (int)System.Math.Ceiling(height / SliceStep);
        float[] maxNormalZ = new float[stepCount];
        foreach (ObjectGroup part in objects)
        {
            foreach (MeshModel mesh in part.GetOwnMeshes())
            {
                int triangles = mesh.GetTriangles().Length;
                for (int t = 0; t < triangles; t++)
                {
                    float slope = System.Math.Abs(mesh.TransformNormal(mesh.GetTriangleNormal(t)).Z);
                    // Almost horizontal triangles (flat tops and bottoms) do not force thin layers.
                    if (slope > 0.99999f)
                    {
                        continue;
                    }
                    float z0 = mesh.TransformPoint(mesh.GetTriangleVertex(t, 0)).Z;
                    float z1 = mesh.TransformPoint(mesh.GetTriangleVertex(t, 1)).Z;
                    float z2 = mesh.TransformPoint(mesh.GetTriangleVertex(t, 2)).Z;
                    int first = System.Math.Max(0, (int)(System.Math.Min(z0, System.Math.Min(z1, z2)) / SliceStep));
                    int last = System.Math.Min(stepCount - 1, (int)(System.Math.Max(z0, System.Math.Max(z1, z2)) / SliceStep));
                    for (int s = first; s <= last; s++)
                    {
                        if (slope > maxNormalZ[s])
                        {
                            maxNormalZ[s] = slope;
                        }
                    }
                }
            }
        }

        // The thickest layer a step allows: tan(acos(nz)) x pixel width, in whole steps, clamped.
        float[] allowed = new float[stepCount];
        for (int s = 0; s < stepCount; s++)
        {
            if (maxNormalZ[s] > 0.9999f)
            {
                allowed[s] = minThickness;
                continue;
            }
            float thickness = (float)System.Math.Tan(System.Math.Acos(maxNormalZ[s])) * pixelWidth;
            allowed[s] = thickness > maxThickness
                ? maxThickness
                : MathUtil.Clamp((int)(thickness / SliceStep) * SliceStep, minThickness, maxThickness);
        }

        float bottom = 0f;
        int firstStep = 0;
        if (profile.AdaptiveLayerThicknessSkipBottomLayers)
        {
            int fixedLayers = (machine == null ? profile.ExposureNrOfBottomLayers : profile.GetNrOfBottomLayers(machine.Type)) + profile.TransitionLayers;
            float normal = profile.LayerThickness / 1000f;
            for (int i = 0; i < fixedLayers && bottom < height; i++)
            {
                result.Add(new Segment2(normal, bottom + normal / 2f, result.Count));
                bottom += normal;
            }
            firstStep = (int)System.Math.Round(bottom / SliceStep);
        }

        // Greedy merge of the steps into layers.
        float layerThickness = 0f;
        float layerAllowed = maxThickness;
        for (int s = firstStep; s < stepCount; s++)
        {
            float merged = layerThickness + SliceStep - 1e-05f;
            if (layerThickness > 0f && (merged > maxThickness || merged > layerAllowed || merged > allowed[s]))
            {
                result.Add(new Segment2(layerThickness, bottom + layerThickness / 2f, result.Count));
                bottom += layerThickness;
                layerThickness = 0f;
                layerAllowed = maxThickness;
            }
            layerThickness += SliceStep;
            layerAllowed = System.Math.Min(layerAllowed, allowed[s]);
        }
        if (layerThickness > 0f)
        {
            result.Add(new Segment2(layerThickness, bottom + layerThickness / 2f, result.Count));
        }
        MessageBus.GetInstance().Publish(new LayersLoadedEvent());
    }
}
