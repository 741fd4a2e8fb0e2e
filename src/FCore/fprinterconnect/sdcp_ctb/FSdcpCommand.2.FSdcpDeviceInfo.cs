using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpDeviceInfo
    {
        public string Name { get; set; }
        public string MachineName { get; set; }
        public string BrandName { get; set; }
        public string MainboardIP { get; set; }
        public string MainboardID { get; set; }
        public string ProtocolVersion { get; set; }
        public string FirmwareVersion { get; set; }
    }
}
