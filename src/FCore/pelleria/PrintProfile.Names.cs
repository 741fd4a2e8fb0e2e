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
    }
}
