using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpFindDeviceResponse
    {
        public string Id { get; set; }
        public FSdcpDeviceInfo Data { get; set; }
    }
}
