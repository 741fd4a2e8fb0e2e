/// <summary>
/// The running upload of the NanoDLP dialog: Cancel asks it to stop (the worker polls
/// IsCancelRequested or the token), Finish clears the request when the upload has ended.
/// </summary>
internal static class FDialog
{
    private static CancellationTokenSource source = new CancellationTokenSource();

    public static CancellationToken Token => source.Token;

    public static bool IsCancelRequested() => source.IsCancellationRequested;

    public static void Cancel()
    {
        source.Cancel();
    }

    public static void Finish()
    {
        source = new CancellationTokenSource();
    }
}
