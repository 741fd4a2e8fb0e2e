using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpFileDelete
    {
        public List<string> FileList { get; set; }
    }
}
