using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{
    /// <summary>
    /// Data is typed object, so System.Text.Json writes whichever payload is assigned, but reads it
    /// back as a JsonElement.
    /// </summary>
    class FSdcpCommandData
    {
        public int Cmd { get; set; }
        public object Data { get; set; }

        public string RequestID { get; set; }
        public string MainboardID { get; set; }

        /// <summary>
        /// An incoming value above Int32.MaxValue makes deserialization throw rather than wrap.
        /// </summary>
        public int TimeStamp { get; set; }

        public int From { get; set; }
    }
}
