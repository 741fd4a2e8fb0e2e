/// <summary>The layout of the crash report panel.</summary>
internal sealed partial class CrashReporter
{
    /// <summary>
    /// Lays out the panel: title, message and error text, the upload request group (remarks and
    /// e-mail), the progress bar with its label, and the Save / Send / Dismiss row. The progress
    /// row starts hidden; SetButtonsEnabled shows it while a report is sent.
    /// </summary>
    private void InitializeLayout()
    {
        ContentFrame.SetValues(new float[] { 100f });
        ContentFrame.ApplyValues(new object[] { TitleLabel });
        ContentFrame.ApplyValues(new object[] { BodyLabel });
        ContentFrame.ApplyValues(new object[] { StatusLabel });

        SaveCommand.SetValues(new float[] { 100f });
        SaveCommand.ApplyValues(new object[] { UserRemarks });
        SaveCommand.ApplyValues(new object[] { UserEmail });
        UploadRequest.SetContent(SaveCommand);

        CancelCommand.SetValues(new float[] { 20f, 40f, 20f, 20f });
        CancelCommand.ApplyValues(new object[] { ProgressLabel, ProgressBar, SaveButton, SendButton });
        CancelCommand.ApplyValues(new object[] { string.Empty, string.Empty, string.Empty, DismissButton });

        ProgressBar.SetBarVisible(false);
        ProgressLabel.SetVisibility(false);

        ((IToolItem)dialogWindow).AddItems(new IPersistable[] { ContentFrame, UploadRequest, CancelCommand });
    }
}
