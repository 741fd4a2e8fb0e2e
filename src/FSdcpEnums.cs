namespace FCore.fprinterconnect.sdcp_ctb
{
    /// <summary>SDCP machine status (Status.CurrentStatus of a status message).</summary>
    public enum FSdcpStatus
    {
        SDCP_MACHINE_STATUS_IDLE = 0,
        SDCP_MACHINE_STATUS_PRINTING = 1,
        SDCP_MACHINE_STATUS_FILE_TRANSFERRING = 2,
        SDCP_MACHINE_STATUS_EXPOSURE_TESTING = 3,
        SDCP_MACHINE_STATUS_DEVICES_TESTING = 4,
    }

    /// <summary>SDCP print status (Status.PrintInfo.Status of a status message).</summary>
    public enum FSdcpPrintStatus
    {
        SDCP_PRINT_STATUS_IDLE = 0,
        SDCP_PRINT_STATUS_HOMING = 1,
        SDCP_PRINT_STATUS_DROPPING = 2,
        SDCP_PRINT_STATUS_EXPOSURING = 3,
        SDCP_PRINT_STATUS_LIFTING = 4,
        SDCP_PRINT_STATUS_PAUSING = 5,
        SDCP_PRINT_STATUS_PAUSED = 6,
        SDCP_PRINT_STATUS_STOPPING = 7,
        SDCP_PRINT_STATUS_STOPED = 8,
        SDCP_PRINT_STATUS_COMPLETE = 9,
        SDCP_PRINT_STATUS_FILE_CHECKING = 10,
    }

    /// <summary>SDCP command codes (Data.Cmd of a request).</summary>
    public enum FSdcpCmd
    {
        UpdateStatus = 0,
        UpdateAttributes = 1,
        StartPrint = 128,
        PausePrint = 129,
        StopPrint = 130,
        ResumePrint = 131,
        FileList = 258,
        DeleteFiles = 259,
        EnableDisableVideo = 386,
    }
}
