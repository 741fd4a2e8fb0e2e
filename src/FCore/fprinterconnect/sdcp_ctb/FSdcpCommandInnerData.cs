/*
 * Holds only an integer Ack, which is zero until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandInnerData
{
    public int Ack { get; set; }
}
