/*
 * Pairs an integer Ack with a list of FSdcpFile entries, and that list is null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpCommandDataFileList
{
    public int Ack { get; set; }

    public List<FSdcpFile> FileList { get; set; }
}
