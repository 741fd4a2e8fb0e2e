/*
 * Holds only a string list, FileList, which starts null and must be assigned before entries are
 * added.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpFileDelete
{
    public List<string> FileList { get; set; }
}
