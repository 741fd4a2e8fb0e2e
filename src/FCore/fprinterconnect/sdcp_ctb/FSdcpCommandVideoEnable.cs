/*
 * Plain data shapes for SDCP JSON: a video-enable command payload and a file listing entry.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fprinterconnect.sdcp_ctb
{






    class FSdcpCommandVideoEnable
    {
        public int Enable { get; set; } = 1;
    }

    class FSdcpFile
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
        public int usedSize { get; set; }
        public int totalSize { get; set; }
        public int storageType { get; set; }
        /// <summary>
        /// Only Name and FileKind carry explicit JSON names, and FileKind reads the "type" key.
        /// </summary>
        [JsonPropertyName("type")]
        public int FileKind { get; set; }
    }







}
