namespace FCore.pelleria
{
    /// <summary>How the program sends a print job to the machine (Machine.DeviceConnectorType).</summary>
    public enum FDeviceConnectorType
    {
        /// <summary>ChiTuBox boards: file posted over HTTP (BasicConnector).</summary>
        ChiTuBox,

        /// <summary>Plain HTTP upload to Machine.HttpUploadUrl.</summary>
        HTTP_Post,

        NanoDLP,

        /// <summary>Chitubox SDCP: UDP discovery, WebSocket commands, chunked HTTP upload.</summary>
        Chitubox_SDCP,

        YoungOptics_Miicraft,

        EvreVia,

        DentaMileDeskMC5_Connector,

        ValbeNoDeskMC5_Connector,
    }
}
