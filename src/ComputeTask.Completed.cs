/// <summary>The name the split command uses for the result callback.</summary>
abstract partial class ComputeTask
{
	/// <summary>Called with (failed, result, message) when the work is done.</summary>
	public CommandCallback Completed => configuration;
}
