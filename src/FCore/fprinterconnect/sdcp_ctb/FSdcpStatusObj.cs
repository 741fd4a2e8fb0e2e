/*
 * Holds a CurrentStatus list of integers, several single integer readings such as temperatures,
 * and an FSdcpPrintInfoObj, and FSdcpResponseStatus carries it as Status.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpStatusObj
{
    public List<int> CurrentStatus { get; set; }

    public int PreviousStatus { get; set; }

    public int PrintScreen { get; set; }

    public int ReleaseFilm { get; set; }

    public int TempOfUVLED { get; set; }

    public int TimeLapseStatus { get; set; }

    public int TempOfBox { get; set; }

    public int TempTargetBox { get; set; }

    public FSdcpPrintInfoObj PrintInfo { get; set; }
}
