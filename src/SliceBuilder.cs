/*
 * Builds the layer list for a set of objects and works out per-layer exposure times. BuildLayers
 * leaves an existing list alone when its count and first layer thickness already match. Otherwise
 * it refills the list with one BatchItem per layer centred at (i + 0.5) × layerHeight and
 * publishes a LayerEvent. GetLayerLimit ramps exposure from the bottom value toward the normal
 * one, and RenderPreview returns a bitmap filled with one colour.
 */
using System;
using System.Collections.Generic;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;

sealed class SliceBuilder : LayerBuilderBase, IProfileManager
{
    public override void BuildLayers(List<RenderContext> objects, PrintProfile profile)
    {
        float height = LayerMath.GetMaxHeight(objects);
        float layerHeight = profile != null ? profile.GetLayerHeight() : 0f;
        int count = 0;
        if (profile != null)
            count = LayerMath.GetLayerCount(layerHeight, height);
        count = Math.Max(count, 0);

        if (GetLayers() != null && GetLayers().Count == count && GetLayers().Count > 0 && GeometryExtensions.IsWithinTolerance(GetLayers()[0].Thickness, layerHeight, 1e-05f))
            return;

        GetLayers().Clear();
        for (int i = 0; i < count; i++)
        {
            BatchItem item = new BatchItem(layerHeight, (i + 0.5f) * layerHeight, i);
            GetLayers().Add(item);
        }
        EventBus.GetInstance().Publish<LayerEvent>(new LayerEvent());
    }

    public int GetLayerLimit(int layer, PrintProfile profile, Machine machine)
    {
        int bottomLayers = profile.GetBottomLayerCount(machine.Type);
        int transitionLayers = profile.TransitionLayers;
        if (layer < bottomLayers)
            return profile.ExposureTimeBottom;

        if (transitionLayers > 0 && layer >= bottomLayers && layer < bottomLayers + transitionLayers)
        {
            int step = layer - bottomLayers + 1;
            // Example: bottom 30, normal 6, 3 transition layers gives decrement 24 / 4 = 6, so the
            // three ramp layers get 24, 18 and 12 (truncated to int) before the normal 6.
            float decrement = ((float)profile.ExposureTimeBottom - (float)profile.ExposureTime) / (1 + transitionLayers);
            return (int)(profile.ExposureTimeBottom - step * decrement);
        }
        return profile.ExposureTime;
    }

    public SKBitmap RenderPreview(int width, int height, SKColor color)
    {
        SKBitmap bitmap = BitmapHelpers.CreateBitmap(width, height);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(color);
        }
        return bitmap;
    }
}
