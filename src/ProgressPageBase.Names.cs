/// <summary>Names the pages use for the end-of-job step (each ends the run via <see cref="EndProcessing"/>).</summary>
internal abstract partial class ProgressPageBase
{
    /// <summary>Ends the job: disposes the workspace and restores the idle UI.</summary>
    protected void EndProgress(string a) => EndProcessing(a);

    /// <summary>Ends the job once its completion callback has run.</summary>
    protected void UpdateStatus(string a) => EndProcessing(a);

    /// <summary>Ends the job once its completion callback has run.</summary>
    protected void EndWork(string a) => EndProcessing(a);

    /// <summary>Ends the job with an optional status message.</summary>
    protected void CompleteProgress(string a) => EndProcessing(a);
}
