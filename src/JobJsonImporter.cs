using System;
using System.IO;
using System.Text.Json;

/// <summary>
/// Reads a job's "_job.json" entry (the SliceJob that ExportJobFiles writes as JobJson) when a
/// sliced job is opened: its name, size, machine and per-layer heights. The entry holds no
/// meshes, so FinishImport places nothing; the job is kept in Job and summarised in the log.
/// </summary>
internal sealed class JobJsonImporter : ModelImporter
{
    private readonly byte[] content;

    /// <summary>The job read from the entry (null until the import ran, or when it is not valid).</summary>
    public FCore.slicer.SliceJob Job { get; private set; }

    /// <summary>The stream is read here, because the caller closes it before the import runs.</summary>
    public JobJsonImporter(CommandCallback callback, LogCallback log, Stream stream, string entryName)
        : base(callback, log, entryName)
    {
        using (MemoryStream copy = new MemoryStream())
        {
            stream.CopyTo(copy);
            content = copy.ToArray();
        }
    }

    /// <summary>True runs the import on the caller's thread and returns when it is done.</summary>
    public void StartTimer(bool synchronous) => Run(synchronous);

    protected override void Execute()
    {
        try
        {
            Job = JsonSerializer.Deserialize<FCore.slicer.SliceJob>(content, PropertyAccess.CreateOptions(false));
        }
        catch (JsonException ex)
        {
            errorMessage = GetFileName() + Environment.NewLine + ex.Message;
            return;
        }
        if (Job != null)
        {
            Log(GetFileName() + ": " + Job.Description + ", " + Job.Machine + ", " + Job.AmountOfSlices + " layers");
        }
    }
}
