using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpResponseStatus
    {
        public FSdcpStatusObj Status { get; set; }
        public string MainboardID { get; set; }
        public int TimeStamp { get; set; }
        public string Topic { get; set; }
    }
}
