/*
 * Holds a device's name, IP address and port, all as plain strings, with no validation or parsing.
 */
namespace FCore.fprinterconnect;

internal class FDevice
{
    private string deviceName;
    private string ipAddress;
    private string port;

    public string Name
    {
        get
        {
            return deviceName;
        }
        set
        {
            deviceName = value;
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

    public string Port
    {
        get
        {
            return port;
        }
        set
        {
            port = value;
        }
    }
}
