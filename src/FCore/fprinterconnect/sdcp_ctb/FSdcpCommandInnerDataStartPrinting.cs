/*
 * Holds a file name and an integer StartLayer, which defaults to zero.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandInnerDataStartPrinting
{
    public string Filename { get; set; }

    public int StartLayer { get; set; }
}
