using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommandVideo
    {
        public int Ack { get; set; }
        public string VideoUrl { get; set; }
    }
}
