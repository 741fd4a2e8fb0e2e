using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommandInnerData
    {
        public int Ack { get; set; }
    }
}
