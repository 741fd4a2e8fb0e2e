/*
 * Wraps an FSdcpStatusObj with a mainboard identifier, an integer timestamp and a topic string.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpResponseStatus
{
    public FSdcpStatusObj Status { get; set; }

    public string MainboardID { get; set; }

    public int TimeStamp { get; set; }

    public string Topic { get; set; }
}
