/*
 * Forms the middle error level, holding an FSdcpErrorResponseDataInner, a mainboard id and an
 * integer timestamp.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses;

internal class FSdcpErrorResponseData
{
    public FSdcpErrorResponseDataInner Data { get; set; }

    public string MainBoardID { get; set; }

    public int TimeStamp { get; set; }
}
