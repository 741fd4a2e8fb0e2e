/*
 * Forms the top of a three-level error shape: Id and Topic strings plus an FSdcpErrorResponseData,
 * whose own Data holds the code.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses;

internal class FSdcpErrorResponse
{
    public string Id { get; set; }

    public string Topic { get; set; }

    public FSdcpErrorResponseData Data { get; set; }
}
