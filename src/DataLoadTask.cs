/*
 * Opens a file or directory as a PrintJob and loads its slices, reporting once through the Context
 * callback: (true, null, message) when opening fails or loading throws, (true, null, null) on
 * cancel, (false, printJob, null) on success.
 */
using System;

internal sealed class DataLoadTask : ContextBase
{
    private string filePath;
    private string extension;
    private bool isDirectory;
    private PrintJob printJob;

    public DataLoadTask(MessageCallback messageCallback, LogCallback logCallback, string path, bool directory)
        : base(messageCallback, logCallback)
    {
        filePath = path;
        isDirectory = directory;
        if (!isDirectory)
        {
            // Left null for directories, so a directory that fails to open is reported with
            // nothing after the newline.
            extension = FileSystemHelper.GetLowerExtension(path);
        }
    }

    protected override void Execute()
    {
        printJob = PrintJob.OpenFile(filePath, isDirectory);
        if (printJob == null)
        {
            hasFailed = true;
            Context.Invoke(true, null, LocalizedStrings.ResourceText0582() + Environment.NewLine + extension);
            return;
        }
        try
        {
            // HasFailed is passed as the stop check so a Cancel from another thread can end
            // loading early.
            printJob.LoadSlices(new Func<bool>(HasFailed));
            if (HasFailed())
            {
                Context.Invoke(true, null, null);
                return;
            }
        }
        catch (Exception ex)
        {
            hasFailed = true;
            Context.Invoke(true, null, LocalizedStrings.LocalizedText2032499160() + Environment.NewLine + ex.Message);
            return;
        }
        // This is reached only when loading completed without a cancel or an exception, so the
        // callback receives a single call.
        Context.Invoke(false, printJob, null);
    }
}
