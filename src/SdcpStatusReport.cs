/*
 * Device status for an SDCP printer connection, adding a machine status and a print status to the
 * base status and rendering them all as multi-line text.
 */
using System;
using FCore.fprinterconnect;
using FCore.fprinterconnect.sdcp_ctb;

internal sealed class SdcpStatusReport : FDeviceStatus
{
    private FSdcpStatus status;
    private FSdcpPrintStatus printStatus;

    public FSdcpStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(FSdcpStatus value)
    {
        status = value;
    }

    public FSdcpPrintStatus GetPrintStatus()
    {
        return printStatus;
    }

    public void SetPrintStatus(FSdcpPrintStatus value)
    {
        printStatus = value;
    }

    public override string ToString()
    {
        string text = ResourceStrings.GetString(1582474515) + lastUpdate.ToString() + Environment.NewLine;
        text = text + ResourceStrings.GetString(1582474763) + GetStatus().ToString() + Environment.NewLine;
        text = text + ResourceStrings.GetString(1582474800) + GetPrintStatus().ToString() + Environment.NewLine;

        // File name, layer progress and time estimate are added only while the machine status is
        // printing.
        if (GetStatus() == FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING)
        {
            text = text + ResourceStrings.GetString(1582474975) + CurrentFile + Environment.NewLine;
            // Layer progress reads as current layer, a separator string, then total layers.
            text = text + ResourceStrings.GetString(1582474958) + CurrentLayer.ToString() + ResourceStrings.GetString(1582503838) + TotalLayers.ToString() + Environment.NewLine;
            text = text + ResourceStrings.GetString(1582475004) + TimeEstimate + Environment.NewLine;
        }

        return text;
    }
}
