/*
 * Holds a single Url string, which is null until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandDataFileListReqeust
{
    public string Url { get; set; }
}
