/*
 * Forms the innermost error level, holding only an integer ErrorCode that defaults to zero.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses;

internal class FSdcpErrorResponseDataInner
{
    public int ErrorCode { get; set; }
}
