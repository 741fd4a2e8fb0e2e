/*
 * Upload reply: a success flag, a code string and a list of field and message entries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpUploadReponse
    {
        public bool success { get; set; }
        /// <summary>
        /// Binds the JSON key "code" to this PascalCase property.
        /// </summary>
        [JsonPropertyName("code")]
        public string Code { get; set; }
        public List<FSdcpUploadMessage> messages { get; set; }
    }
}
