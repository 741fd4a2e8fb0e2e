using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpPrintInfoObj
    {
        public int Status { get; set; }
        public int CurrentLayer { get; set; }
        public int TotalLayer { get; set; }
        public int CurrentTicks { get; set; }
        public int TotalTicks { get; set; }
        public string Filename { get; set; }
        public int ErrorNumber { get; set; }
        public string TaskId { get; set; }
    }
}
