/*
 * Builds the list of slice layers for the sliced models, either at one fixed thickness or from a
 * thickness formula. GetLayerLimit then derives a per-layer exposure time from an exposure
 * formula, and RenderPreview draws each layer's thickness as a colored row. Both read the list
 * that PlanLayers fills through GetLayerList, so they reflect the most recent plan. Each formula
 * evaluator is given the selected machine, the print profile, a LayerCounter and a ProfileContext
 * built from the slice count and the model height range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using SkiaSharp;

internal sealed partial class LayerPlanner : LayerSlicerBase, IProfileManager
{
    /// <summary>
    /// Plans layers from LayerThicknessFormula: each layer's thickness is the formula evaluated at
    /// the current index and height. An empty formula or a compile error falls back to BuildUniformLayers with the
    /// fixed increment.
    /// </summary>
    public override void PlanLayers(List<RenderContext> sliceStls, PrintProfile printProfile)
    {
        TemplateRenderer expressionEvaluator;
        float index_incrementValue;
        int index;
        float currentPosiion;
        float maxZ = LayerMath.GetMaxHeight(sliceStls);
        index_incrementValue = printProfile.GetLayerThicknessMm();
        float minZ = LayerMath.GetMinHeight(sliceStls);
        if (string.IsNullOrEmpty(printProfile.LayerThicknessFormula))
        {
            BuildUniformLayers(printProfile, maxZ, index_incrementValue);
            return;
        }

        string layerThicknessFormula = printProfile.LayerThicknessFormula;
        index = 0;
        currentPosiion = 0;
        // The cap stops the loop even if the formula keeps returning zero or negative thickness,
        // since then currentPosiion would never reach maxZ.
        int MAX_INDEX = 100000;
        GetLayerList().Clear();
        expressionEvaluator = new TemplateRenderer(new Type[] { typeof(Machine), typeof(PrintProfile), typeof(LayerCounter), typeof(ProfileContext) });
        expressionEvaluator.AddItemProvider(AppSettings.GetSelectedMachine());
        expressionEvaluator.AddItemProvider(AppSettings.GetPrintProfile());
        expressionEvaluator.AddItemProvider(new LayerCounter(index, 0));
        expressionEvaluator.AddItemProvider(new ProfileContext(AppSettings.GetSliceEngine().GetCount(), minZ, maxZ));
        // A non-empty string from CompileFormula counts as a failure. The list has already been
        // cleared at this point, and the uniform path rebuilds it.
        if (!expressionEvaluator.CompileFormula(layerThicknessFormula).Equals(string.Empty))
        {
            BuildUniformLayers(printProfile, maxZ, index_incrementValue);
            return;
        }
        while (currentPosiion < maxZ && index < MAX_INDEX)
        {
            // A fresh LayerCounter is added before each CurrentValue call, so the formula sees
            // this layer's index and its bottom height.
            expressionEvaluator.AddItemProvider(new LayerCounter(index, currentPosiion));
            index_incrementValue = expressionEvaluator.CurrentValue();
            // The second argument is the layer's middle height: a layer starting at 0.30 with
            // thickness 0.05 gets 0.325.
            BatchItem sliceLayer = new BatchItem(index_incrementValue, currentPosiion + 0.5f * index_incrementValue, index);
            GetLayerList().Add(sliceLayer);
            currentPosiion += index_incrementValue;
            index++;
        }

        // LayerEvent is sent only on the formula path; the two fallback returns skip it.
        EventBus.Instance().Send<LayerEvent>(new LayerEvent());
    }

    public int GetLayerLimit(int index, PrintProfile profile, Machine device)
    {
        // With no exposure formula, or an index at or past the end of the planned list, the
        // profile's fixed exposure time is used.
        if (string.IsNullOrEmpty(profile.ExposureTimeFormula) || GetLayerList().Count <= index)
        {
            return profile.ExposureTime;
        }
        string exposureTimeGeneratingFormula = profile.ExposureTimeFormula;

        BatchItem sliceLayer = GetLayerList()[index];
        // The height range comes from AppSettings.GetSlicedModels(true), not from the list that
        // was passed to PlanLayers.
        float maxZ = LayerMath.GetMaxHeight(AppSettings.GetSlicedModels(true));
        float minZ = LayerMath.GetMinHeight(AppSettings.GetSlicedModels(true));

        TemplateRenderer expressionEvaluator = new TemplateRenderer(new Type[] { typeof(Machine), typeof(PrintProfile), typeof(LayerCounter), typeof(ProfileContext) });
        expressionEvaluator.AddItemProvider(AppSettings.GetSelectedMachine());
        expressionEvaluator.AddItemProvider(AppSettings.GetPrintProfile());
        expressionEvaluator.AddItemProvider(new LayerCounter(index, sliceLayer.GetBottomZ()));
        expressionEvaluator.AddItemProvider(new ProfileContext(AppSettings.GetSliceEngine().GetCount(), minZ, maxZ));
        float calculatedExposureTime = 0.0f;
        // An empty string means evaluation succeeded. The cast truncates toward zero, so 12.9
        // becomes 12.
        if (expressionEvaluator.EvaluateFormula(exposureTimeGeneratingFormula, out calculatedExposureTime).Equals(string.Empty))
        {
            return (int)calculatedExposureTime;
        }

        return profile.ExposureTime;
    }

    public SkiaSharp.SKBitmap RenderPreview(int width, int height, SkiaSharp.SKColor backColor)
    {
        SkiaSharp.SKBitmap bitmap = BitmapHelpers.CreateBitmap(width, height);

        using (SKCanvas spriteCanvas = new SKCanvas(bitmap))
        {
            spriteCanvas.Clear(backColor);

            if (GetCount() > 0)
            {
                // A 16-pixel margin is kept at the top and the bottom, and the rest is shared
                // equally among the layers: a height of 432 with 100 layers gives rows 4 pixels
                // tall. Each row is drawn at least 1 pixel high, so with more layers than pixels
                // the rows overlap.
                int idle_scale = 16;
                float idle_boxHeigth = (float)(height - 2 * idle_scale) / (float)GetCount();
                float idle_boxWidth = System.Math.Max(1f, idle_boxHeigth);

                float max = GetLayerList().Max(aa => aa.Thickness);
                float min = GetLayerList().Min(aa => aa.Thickness);

                using (SKPaint rectColor = new SKPaint())
                {
                    for (int index = 0; index < GetCount(); index++)
                    {
                        // The thickest layer maps to 0.01 and the thinnest to 0.99. When every
                        // layer has the same thickness the division is 0/0, so the value is
                        // replaced by 1.0 below.
                        float colorGradient = System.Math.Max(0.01f, System.Math.Min(0.99f, ((max - GetLayerList()[index].Thickness) / (max - min))));
                        if (max - min == 0)
                        {
                            colorGradient = 1.0f;
                        }
                        // Rows stack upward from the bottom margin: layer 0 starts at height -
                        // rowHeight - 16.
                        float itemY = height - idle_boxHeigth * (1 + index) - idle_scale;
                        float itemHeight = idle_boxWidth;
                        float itemWidth = width;
                        rectColor.Color = BitmapHelpers.BlendColors(colorGradient, SkiaSharp.SKColors.LightSkyBlue, SkiaSharp.SKColors.DarkBlue);
                        spriteCanvas.DrawRect(0, itemY, itemWidth, itemHeight, rectColor);
                    }
                }
            }
        }

        return bitmap;
    }
}
