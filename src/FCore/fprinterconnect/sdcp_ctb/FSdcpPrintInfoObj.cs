/*
 * Holds a print job's integer status, layer, tick and error fields plus its filename and task id,
 * and FSdcpStatusObj carries it as PrintInfo.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpPrintInfoObj
{
    public int Status { get; set; }

    public int CurrentLayer { get; set; }

    public int TotalLayer { get; set; }

    public int CurrentTicks { get; set; }

    public int TotalTicks { get; set; }

    public string Filename { get; set; }

    public int ErrorNumber { get; set; }

    public string TaskId { get; set; }
}
