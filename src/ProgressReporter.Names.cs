/// <summary>
/// ProgressReporter under the names its callers use. Every name reports (current, total, message)
/// through Log; the four-argument forms put the model's name in front of the message.
/// </summary>
internal static partial class ProgressReporter
{
    public static void Report(int current, int total, string message) => Log(current, total, message);

    public static void Report(int current, int total, string message, string name) => Log(current, total, message, name);

    public static void ReportStep(int current, int total, string message, FCore.objects.ObjectGroup group) => Log(current, total, message, group?.Name);

    public static void ReportProgress(int current, int total, string message) => Log(current, total, message);

    public static void InnerStep(int current, int total, string message) => Log(current, total, message);

    public static void Progress(int current, int total, string message) => Log(current, total, message);

    public static void SetProgress(int current, int total, string message) => Log(current, total, message);
}
