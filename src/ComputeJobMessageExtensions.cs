/// <summary>Names the misc panels use on a job held as IComputeJob.</summary>
internal static class ComputeJobMessageExtensions
{
    /// <summary>Shows the job's final message with its collected messages.</summary>
    public static void ShowResultMessage(this IComputeJob job, string message) => job.PublishCommands(message);
}
