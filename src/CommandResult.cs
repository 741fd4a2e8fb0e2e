/// <summary>
/// Unknown is 0, so default(CommandResult) is neither success nor failure. Callers that test only
/// for Success treat it as not succeeded.
/// </summary>
public enum CommandResult
{
	Unknown = 0,
	Cancelled = 1,
	Error = 2,
	BackgroundWorkStarted = 3,
	Success = 4,
	InvalidArguments = 5,
	InvalidArgumentCount = 6
}
