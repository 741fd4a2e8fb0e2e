/*
 * Pairs a string Id with an FSdcpDeviceInfo held in Data.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpFindDeviceResponse
{
    public string Id { get; set; }

    public FSdcpDeviceInfo Data { get; set; }
}
