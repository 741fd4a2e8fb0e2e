namespace FCore.slicer.creationworkshop
{
    /// <summary>
    /// Resin ("ink") part of a Creation Workshop slice build: layer height and exposure times, taken
    /// from the print profile and, for the bottom layer count, the machine type.
    /// </summary>
    public sealed class InkConfig
    {
        public InkConfig()
        {
        }

        public InkConfig(FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
        {
            SliceHeight = profile.LayerThickness;
            LayerTime = profile.ExposureTime;
            FirstLayerTime = profile.ExposureTimeBottom;
            NumberofBottomLayers = profile.GetBottomLayerCount(machine.Type);
        }

        /// <summary>
        /// Layer thickness in mm.
        /// </summary>
        public double SliceHeight { get; set; }

        /// <summary>
        /// Exposure of a normal layer in ms.
        /// </summary>
        public int LayerTime { get; set; }

        /// <summary>
        /// Exposure of a bottom layer in ms.
        /// </summary>
        public int FirstLayerTime { get; set; }

        public int NumberofBottomLayers { get; set; }
    }
}
