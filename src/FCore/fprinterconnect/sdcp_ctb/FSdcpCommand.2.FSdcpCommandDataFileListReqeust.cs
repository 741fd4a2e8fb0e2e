using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommandDataFileListReqeust
    {

        public string Url { get; set; }

    }
}
