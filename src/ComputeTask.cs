/// <summary>
/// Passes null as the first base argument and keeps the callback in the public configuration field.
/// </summary>
abstract partial class ComputeTask : BackgroundTask
{
	public CommandCallback configuration;

	/// <summary>The callback under the names the jobs and BackgroundTask use.</summary>
	public CommandCallback ResultCallback => configuration;

	protected CommandCallback ProgressNotifier => configuration;

	public ComputeTask(CommandCallback callback, LogCallback log)
		: base(null, log)
	{
		configuration = callback;
	}
}
