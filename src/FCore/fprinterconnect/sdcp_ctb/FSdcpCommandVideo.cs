/*
 * Pairs an integer Ack with a VideoUrl string that starts null.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandVideo
{
    public int Ack { get; set; }

    public string VideoUrl { get; set; }
}
