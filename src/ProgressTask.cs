/*
 * Runs a print job export in the background and reports through completionCallback whether it
 * failed, with a message only when an exception was thrown.
 */
using System;

sealed class ProgressTask : BackgroundJob
{
    private string key;
    private string value;
    private bool ret = false;
    private PrintJob _frm;

    public ProgressTask(ExportContext2 context, LogCallback log, PrintJob frm) : base(context, log)
    {
        _frm = frm;
    }

    protected override void Execute()
    {
        try
        {
            // HasFailed is handed to Export so the job can query the failure flag while it runs.
            _frm.Export(new Func<bool>(HasFailed));
            if (HasFailed())
            {
                completionCallback.Invoke(true, null);
                return;
            }
        }
        catch (Exception ex)
        {
            hasFailed = true;
            completionCallback.Invoke(true, LocalizedStrings.LocalizedText2032499183() + Environment.NewLine + ex.Message);
            return;
        }
        completionCallback.Invoke(false, null);
    }
}
