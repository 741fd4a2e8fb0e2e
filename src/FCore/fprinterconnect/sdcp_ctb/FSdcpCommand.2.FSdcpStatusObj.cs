using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpStatusObj
    {
        /// <summary>
        /// Stays null when the key is absent.
        /// </summary>
        public List<int> CurrentStatus { get; set; }
        public int PreviousStatus { get; set; }
        public float PrintScreen { get; set; }
        public float ReleaseFilm { get; set; }
        public float TempOfUVLED { get; set; }
        public int TimeLapseStatus { get; set; }
        public float TempOfBox { get; set; }
        public float TempTargetBox { get; set; }

        public FSdcpPrintInfoObj PrintInfo { get; set; }
    }
}
