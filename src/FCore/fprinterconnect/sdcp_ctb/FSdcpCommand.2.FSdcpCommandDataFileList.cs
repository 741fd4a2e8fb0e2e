using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommandDataFileList
    {
        public int Ack { get; set; }

        public List<FSdcpFile> FileList { get; set; }
    }
}
