/*
 * Describes one entry of FSdcpCommandDataFileList.FileList: a name plus integer size and type
 * fields.
 */
namespace FCore.fprinterconnect.sdcp_ctb;

internal class FSdcpFile
{
    public string name { get; set; }

    public int usedSize { get; set; }

    public int totalSize { get; set; }

    public int storageType { get; set; }

    public int type { get; set; }
}
