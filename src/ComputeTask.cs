/// <summary>
/// Passes null as the first base argument and keeps the callback in the public configuration field.
/// </summary>
abstract class ComputeTask : BackgroundTask
{
	public CommandCallback configuration;

	public ComputeTask(CommandCallback callback, LogCallback log)
		: base(null, log)
	{
		configuration = callback;
	}
}
