/// <summary>The name the finished-callbacks use to close a job with its final message.</summary>
internal static class ComputeJobFinishExtensions
{
    /// <summary>Shows the final message and the job's collected messages.</summary>
    public static void Finish(this IComputeJob job, string message) => job.PublishCommands(message);
}
