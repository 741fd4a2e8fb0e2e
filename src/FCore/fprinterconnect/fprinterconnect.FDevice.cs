/*
 * Plain holder for a device's name, IP address and port, all stored as strings.
 */
namespace FCore.fprinterconnect;

internal class FDevice {
    public string Name { get; set; }
    public string IpAddress { get; set; }
    public string Port { get; set; }
}
