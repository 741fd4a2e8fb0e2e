using System;

/// <summary>The slice job's messages and hand-over names used by its steps and its exporter.</summary>
internal sealed partial class SliceJob2
{
    /// <summary>Called when the job ends: (cancelled, exporter, message); the task's result callback.</summary>
    private CommandCallback finishedCallback => configuration;

    /// <summary>What the resin post-processors are run on: the job's exporter.</summary>
    private DataOptions jobContext => GetExporter();

    /// <summary>A notice for the user, published with the job's warnings when it ends.</summary>
    public void Print(string message)
    {
        postCommands.Add(message);
        Log(message);
    }

    /// <summary>Keeps the error text for the end of the job and logs it; the job goes on.</summary>
    public void ReportError(string message)
    {
        errorMessage = string.IsNullOrEmpty(errorMessage) ? message : errorMessage + Environment.NewLine + message;
        Log(message);
    }
}
