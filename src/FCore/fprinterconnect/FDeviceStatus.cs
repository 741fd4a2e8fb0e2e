/*
 * Holds a printer's reported status: layer progress, type, firmware, serial number, IP address,
 * time estimate and current file. It is stamped with its creation time.
 */
namespace FCore.fprinterconnect;

internal class FDeviceStatus
{
    public int CurrentLayer;
    public int TotalLayers;

    /// <summary>
    /// Local time when this object was created; it is not updated by the setters here.
    /// </summary>
    public DateTime lastUpdate = DateTime.Now;

    private string printerType;

    private string firmwareVersion;

    private string serialNumber;

    private string ipAddress;

    public string PrinterType
    {
        get
        {
            return printerType;
        }
        set
        {
            printerType = value;
        }
    }

    public string FirmWareVersion
    {
        get
        {
            return firmwareVersion;
        }
        set
        {
            firmwareVersion = value;
        }
    }

    public string SerialNumber
    {
        get
        {
            return serialNumber;
        }
        set
        {
            serialNumber = value;
        }
    }

    public string IpAddress
    {
        get
        {
            return ipAddress;
        }
        set
        {
            ipAddress = value;
        }
    }

    /// <summary>
    /// Starts empty rather than null, as does CurrentFile.
    /// </summary>
    public string TimeEstimate = string.Empty;

    public string CurrentFile = string.Empty;

    /// <summary>
    /// The base version returns an empty string; subclasses can override it to add detail.
    /// </summary>
    public virtual string GetStatusDetail()
    {
        return string.Empty;
    }
}
