namespace FCore.pelleria
{
    /// <summary>Names callers use for members that exist under other names.</summary>
    public sealed partial class PrintProfile
    {
        /// <summary>Layer height in millimetres.</summary>
        public float GetLayerHeight()
        {
            return GetLayerThicknessMm();
        }

        public int GetBottomLayers(MachineType t)
        {
            return GetBottomLayerCount(t);
        }

        public static int GetAntiAliasingLevel(AntiAliasing a)
        {
            return GetAntiAliasingSamples(a);
        }

        /// <summary>Layer height in millimetres.</summary>
        public float GetCalculatedLayerThickness()
        {
            return GetLayerThicknessMm();
        }

        /// <summary>Layer thickness in microns, as stored.</summary>
        public float LayerHeightMicrometers()
        {
            return LayerThickness;
        }

        /// <summary>Estimated print time in seconds for the given number of layers.</summary>
        public int CalculatePrintTimeSeconds(Machine m, int layers)
        {
            return EstimatePrintSeconds(m, layers);
        }

        public int GetEstimatedPrintTimeSeconds(Machine m, int layers)
        {
            return EstimatePrintSeconds(m, layers);
        }

        public int CalculatedTotalTimeInSeconds(Machine m, int layers)
        {
            return EstimatePrintSeconds(m, layers);
        }

        public PrintProfile CloneFor(Machine m_source, Machine m_target, bool clonedAsUserProfile, string nameappend)
        {
            return CloneForMachine(m_source, m_target, clonedAsUserProfile, nameappend);
        }
    
        // Names used by PrintProfileControl for the preview images PrintProfilePanel draws with
        // the methods below (same arguments, same order).

        /// <summary>Lift/retract diagram (same as <see cref="RenderGridBitmap"/>).</summary>
        public static SkiaSharp.SKBitmap RenderLiftDiagram(int imgwidth, int imgheight, SkiaSharp.SKColor fillColor, SkiaSharp.SKColor lineColor, bool twoStage,
            float liftDistance, float liftDistanceFast, float retractDistanceSlow, float retractDistanceFast,
            float liftSpeed, float liftSpeedFast, float retractSpeed, float retractSpeedFast, bool compact)
            => RenderGridBitmap(imgwidth, imgheight, fillColor, lineColor, twoStage, liftDistance, liftDistanceFast, retractDistanceSlow, retractDistanceFast,
                liftSpeed, liftSpeedFast, retractSpeed, retractSpeedFast, compact);

        /// <summary>Rest-time indicator (same as <see cref="RenderRoundIndicator"/>).</summary>
        public static SkiaSharp.SKBitmap RenderRestPreview(float value, int imgwidth, int imgheigth) => RenderRoundIndicator(value, imgwidth, imgheigth);

        /// <summary>Three-scale arrows preview (same as <see cref="RenderLayerArrows"/>).</summary>
        public static SkiaSharp.SKBitmap RenderChannelPreview(int imgwidth, int imgheigth, float depthScale, float widthScale, float heightScale)
            => RenderLayerArrows(imgwidth, imgheigth, depthScale, widthScale, heightScale);

        /// <summary>Anti-aliasing sample image (same as <see cref="RenderAntiAliasingSample"/>).</summary>
        public static SkiaSharp.SKBitmap RenderAntiAliasingPreview(AntiAliasing a, int imgwidth, int imgheigth) => RenderAntiAliasingSample(a, imgwidth, imgheigth);

        /// <summary>Curve diagram (same as <see cref="RenderCurveDiagram"/>).</summary>
        public static SkiaSharp.SKBitmap RenderBlurPreview(int imgwidth, int imgheigth) => RenderCurveDiagram(imgwidth, imgheigth);

        /// <summary>Layer count for a range (same as <see cref="CalculateAdaptiveLayerCount"/>).</summary>
        public static int CountFanLayers(float range, float startOffset, float step) => CalculateAdaptiveLayerCount(range, startOffset, step);

        /// <summary>Layer-thickness ruler (same as <see cref="RenderThicknessRuler"/>).</summary>
        public static SkiaSharp.SKBitmap RenderFanDiagram(int imgwidth, int imgheigth, float startOffset, float range, float step, bool showStartLine, bool useFormula, string formula)
            => RenderThicknessRuler(imgwidth, imgheigth, startOffset, range, step, showStartLine, useFormula, formula);
}
}
