/*
 * Holds one command envelope: an integer command code, an untyped object payload, and identifier
 * and timing fields, with no logic.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandData
{
    public int Cmd { get; set; }

    public object Data { get; set; }

    public string RequestID { get; set; }

    public string MainboardID { get; set; }

    public int TimeStamp { get; set; }

    public int From { get; set; }
}
