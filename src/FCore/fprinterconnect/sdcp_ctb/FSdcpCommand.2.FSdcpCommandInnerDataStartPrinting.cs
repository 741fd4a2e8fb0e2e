using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommandInnerDataStartPrinting
    {
        public string Filename { get; set; }
        public int StartLayer { get; set; }
    }
}
