/*
 * Holds one device's descriptive strings: its names and brand, MainboardIP and MainboardID, and
 * its protocol and firmware versions, all null until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpDeviceInfo
{
    public string Name { get; set; }

    public string MachineName { get; set; }

    public string BrandName { get; set; }

    public string MainboardIP { get; set; }

    public string MainboardID { get; set; }

    public string ProtocolVersion { get; set; }

    public string FirmwareVersion { get; set; }
}
