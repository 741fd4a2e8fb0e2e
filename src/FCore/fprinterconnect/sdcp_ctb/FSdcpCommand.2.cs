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

    class FSdcpCommandDataFileList
    {
        public int Ack { get; set; }

        public List<FSdcpFile> FileList { get; set; }
    }

    class FSdcpCommandDataFileListReqeust
    {

        public string Url { get; set; }

    }

    class FSdcpCommandInnerData
    {
        public int Ack { get; set; }
    }

    class FSdcpCommandInnerDataStartPrinting
    {
        public string Filename { get; set; }
        public int StartLayer { get; set; }
    }

    class FSdcpCommandVideo
    {
        public int Ack { get; set; }
        public string VideoUrl { get; set; }
    }

    class FSdcpCommandVideoEnable
    {
        /// <summary>
        /// An instance whose Enable is never set still serializes as 1.
        /// </summary>
        public int Enable { get; set; } = 1;
    }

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
    class FSdcpFile
    {
        /// <summary>
        /// The attribute fixes the key as "name" whatever the property name or naming policy.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }
        /// <summary>
        /// These have no attribute, so their keys come from the property names; renaming changes
        /// the wire format.
        /// </summary>
        public int usedSize { get; set; }
        public int totalSize { get; set; }
        public int storageType { get; set; }
        /// <summary>
        /// FileKind maps to the "type" key.
        /// </summary>
        [JsonPropertyName("type")]
        public int FileKind { get; set; }
    }

    class FSdcpFileDelete
    {
        public List<string> FileList { get; set; }
    }

    class FSdcpFindDeviceResponse
    {
        public string Id { get; set; }
        public FSdcpDeviceInfo Data { get; set; }
    }

    class FSdcpPrintInfoObj
    {
        public int Status { get; set; }
        public int CurrentLayer { get; set; }
        public int TotalLayer { get; set; }
        public int CurrentTicks { get; set; }
        public int TotalTicks { get; set; }
        public string Filename { get; set; }
        public int ErrorNumber { get; set; }
        public string TaskId { get; set; }
    }

    class FSdcpResponseStatus
    {
        public FSdcpStatusObj Status { get; set; }
        public string MainboardID { get; set; }
        public int TimeStamp { get; set; }
        public string Topic { get; set; }
    }

    class FSdcpStatusObj
    {
        /// <summary>
        /// Stays null when the key is absent.
        /// </summary>
        public List<int> CurrentStatus { get; set; }
        public int PreviousStatus { get; set; }
        public float PrintScreen { get; set; }
        public float ReleaseFilm { get; set; }
        public float TempOfUVLED { get; set; }
        public int TimeLapseStatus { get; set; }
        public float TempOfBox { get; set; }
        public float TempTargetBox { get; set; }

        public FSdcpPrintInfoObj PrintInfo { get; set; }
    }


}
