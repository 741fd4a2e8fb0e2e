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

        /// <summary>Layer height in millimetres.</summary>
        public float apsh()
        {
            return GetLayerThicknessMm();
        }

        public int apsf(MachineType t)
        {
            return GetBottomLayerCount(t);
        }

        public static AntiAliasing apsg(int a)
        {
            return ParseAntiAliasing(a);
        }

        /// <summary>Summary lines of the z bleed and shrinkage corrections.</summary>
        public List<string> GetBleedAndShrinkageWarnings(Machine m)
        {
            return GetGeometryCorrectionLines(m);
        }

        /// <summary>Summary lines of the pixel corrections (anti-aliasing, dimming, XY, curve reduction).</summary>
        public List<string> GetXYAndCurveWarnings(Machine m)
        {
            return GetPixelCorrectionLines(m);
        }

        public PrintProfile CloneFor(Machine m_source, Machine m_target, bool clonedAsUserProfile, string nameappend)
        {
            return CloneForMachine(m_source, m_target, clonedAsUserProfile, nameappend);
        }
    }
}
