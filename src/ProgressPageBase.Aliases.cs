/// <summary>Names the orientation and hole pages use for the processing steps.</summary>
internal abstract partial class ProgressPageBase
{
    /// <summary>Switches the page into its running state (progress bar shown, Cancel on the button).</summary>
    protected void ShowProgress() => BeginProcessing();

    protected void BeginProgress() => BeginProcessing();
}

internal abstract partial class ProgressPageBase
{
}
