/// <summary>Names the misc panels use on a job held as IComputeJob.</summary>
internal static class ComputeJobMiscExtensions
{
    /// <summary>Shows the job's final message with its collected messages.</summary>
    public static void __n0894a74fbec41119833b1a6f(this IComputeJob job, string message) => job.PublishCommands(message);
}
