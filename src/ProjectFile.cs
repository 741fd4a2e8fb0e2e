using FCore.io;
using FCore.fobject;
using System;
using System.IO;

[ToolbarHint(@"PRJFILE_EXT", CommandCategory.Save,
    "\r\n    The program's own project files are files which contain objects and supports created by the software. \r\n    You can use this to open previous print jobs to edit/process them again.\r\n    ",
    0)]
internal sealed class ProjectFile : ExportTask
{
    public ProjectFile(ExportContext2 context, LogCallback log, string path, bool selectedOnly) : base(context, log, path, selectedOnly)
    {
    }

    /// <summary>Writes the project; synchronous runs on the calling thread and returns when written.</summary>
    public void Start2(bool synchronous = false) => Run(synchronous);

    /// <summary>
    /// Deep copies of the models (children and supports included), so the file is written from a
    /// snapshot that edits made during a background save do not change. Each copy keeps its model's
    /// id (a clone gets a new one), which the saved linked copies name as their source.
    /// </summary>
    private static List<ObjectGroup> CloneObjects(List<ObjectGroup> models)
    {
        return models.Select(m => { ObjectGroup copy = m.CloneGroup(); copy.Id = m.Id; return copy; }).ToList();
    }

    /// <summary>Copies of the linked copies of this export whose source is one of the models.</summary>
    private List<FLinkedCopy> CloneLinkedCopies(List<ObjectGroup> models)
    {
        HashSet<Guid> ids = new HashSet<Guid>(models.Select(m => m.Id));
        return GetLinkedCopies(GetSelectedOnly()).Where(c => ids.Contains(c.GetSourceId())).Select(c => c.CloneCopy()).ToList();
    }

    protected override void SaveContent()
    {
        if (string.IsNullOrEmpty(GetFilePath()))
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));

        BeginExport();
        cSave();

        SceneState.undoHistory?.MarkClean();
        EndExport();

        completionCallback?.Invoke(false, null);
    }

    private void cSave()
    {
        var vLongVersion = 0L;
        RenvatixFileV2 renvatix = null;
        ProgressTrackingStream bRenvatixFileWriter;

        using (var fileStream = File.Open(GetFilePath(), FileMode.Create))
        {
            renvatix = new RenvatixFileV2();
            renvatix.SetStlObjects(CloneObjects(GetSelectedObjects()));
            renvatix.SetLinkedCopies(CloneLinkedCopies(GetSelectedObjects()));
            vLongVersion = 0;

            foreach (var vA in renvatix.GetStlObjects()) vLongVersion += vA.GetByteCount();

            vLongVersion = (long)(1.1f * vLongVersion);

            using (bRenvatixFileWriter = new ProgressTrackingStream(fileStream, true))
            {
                int vSuggestedBuffersToMake = (int)Math.Ceiling(vLongVersion / 100.0);
                bRenvatixFileWriter.SetTotalBytes(vLongVersion);
                var vSuggestedBufferSize = vSuggestedBuffersToMake > 4096 ? 4096 : Math.Max(1, vSuggestedBuffersToMake);
                using (var vBufferedStream = new BufferedStream(bRenvatixFileWriter, vSuggestedBufferSize))
                {
                    using (var vBinaryWriterHelper = new BinarySerializer(vBufferedStream))
                    {
                        renvatix.Save(vBinaryWriterHelper);
                        vBinaryWriterHelper.Flush();

                        vBufferedStream.Flush();
                        bRenvatixFileWriter.Flush();

                        vBinaryWriterHelper.WriteUInt32(bRenvatixFileWriter.Checksum.Value);
                    }
                }
            }
        }
    }
}
