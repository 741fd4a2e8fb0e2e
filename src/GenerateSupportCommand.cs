/*
 * Builds a support volume beneath a set of picked triangles. Starting the command installs a
 * selecting tool whose confirm callback is GenerateSupport and whose cancel callback hides the
 * command. GenerateSupport finds the loaded model that owns the first selected triangle. It
 * projects every selected vertex onto XY and outlines the points with a convex hull, while also
 * tracking the 3D bounds. It then records a SupportVolumeFeature on that model as an undo step.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(SettingsPage.Supports,
     "This support generates a solid volume below a critical area. Select a critical area by selecting a triangle. Hold the shift select multiple triangles suppressing the message to select an entire critical area. Once selected you can select the triangles again individually to delete them. This way you can very accurately decide which parts of your model to support. You can also drag select with your mouse to select an area of triangles at once. Hold the shift key and drag to select them again for deletion. Press enter to generate the geometry.",
     0)]
internal sealed class GenerateSupportCommand : CommandBase3
{
    public GenerateSupportCommand() : base(ResourceStrings.GetString(1582378972))
    {
        AssignLabel(ResourceStrings.GetString(1582539086));
        AssignTooltip(ResourceStrings.GetString(1582539086));
        AssignItemType(typeof(VolumeSupportIcon));
        SetIsDirty(true);
        AssignCategory(ResourceStrings2.klz());
    }
    public override string GetCode()
    {
        return ResourceStrings2.kmm();
    }
    public override string GetDescriptionText()
    {
        return ResourceStrings2.kmm();
    }
    protected override void OnChangedCore(EventArgs a)
    {
        base.OnChangedCore(a);
        // Enabled, visible and the host call that follows happen only when AppSettings.SetTool
        // accepts the new tool.
        if (AppSettings.SetTool(new GenerationRequest(GenerationMode.Selecting, new Action(CancelSupport), new Action(GenerateSupport)), false))
        {
            SetIsEnabled(true);
            SetIsVisible(true);
            AppHost.ajpy().pem();
        }

    }
    public void CancelSupport()
    {
        SetIsVisible(false);
    }
    public void GenerateSupport()
    {
        var settings = new FAttachedObjectSettings();
        // Returns when amqv() gives 0, before the lookup below calls First() on the selection.
        if (AppHost.ajpy().pdd.aabv.amqv() == 0)
            return;
        // The owner is found by matching the first selected triangle's unique id against model
        // Ids. A selection that spans several models is attached to the first triangle's model
        // only.
        RenderContext stl = AppSettings.LoadedModels.Where(p => p.Id.Equals(((IEnumerable<Triangle>)AppHost.ajpy().pdd.aabv.amqw()).First().GetUniqueId())).FirstOrDefault();
        if (stl == null)
            return;
        Profiler.Begin();
        var points = new List<Vector2>();
        // The bounds start at the opposite extremes, so the first vertex replaces both of them.
        var max = new Vector3(float.MinValue);
        var min = new Vector3(float.MaxValue);
        foreach (Triangle triangle in AppHost.ajpy().pdd.aabv.amqw())
        {
            points.Add(triangle.GetVertexA2().Xy());
            points.Add(triangle.GetVertexB2().Xy());
            points.Add(triangle.GetVertexC().Xy());
            max = Vector3.ComponentMax(triangle.GetVertexA2(), max);
            max = Vector3.ComponentMax(triangle.GetVertexB2(), max);
            max = Vector3.ComponentMax(triangle.GetVertexC(), max);
            min = Vector3.ComponentMin(triangle.GetVertexA2(), min);
            min = Vector3.ComponentMin(triangle.GetVertexB2(), min);
            min = Vector3.ComponentMin(triangle.GetVertexC(), min);
        }
        var outline = new List<Vector2>();
        try
        {
            outline = PointSetUtil.ConvexHull(points);
        }
        catch (Exception)
        {
            // If the hull throws, the outline becomes the XY bounding rectangle, with corners in
            // the order (minX,minY), (maxX,minY), (maxX,maxY), (minX,maxY).
            outline.Add(new Vector2(min.X, min.Y));
            outline.Add(new Vector2(max.X, min.Y));
            outline.Add(new Vector2(max.X, max.Y));
            outline.Add(new Vector2(min.X, max.Y));
        }
        // max.Height is the highest Z of any selected vertex, and it is passed to the feature as
        // its height.
        var volume = new SupportVolumeFeature(stl, outline, max.Height, settings);
        // The feature is added through UndoHistory as a ModelCommand rather than applied directly.
        AppSettings.UndoHistory.AddStep(new ModelCommand(stl, volume), false);
        AppHost.ajpy().pdd.aagb();
        Profiler.End();
    }
}
