/// <summary>The BackgroundTask state and error messages as the slicing job reads them.</summary>
internal sealed partial class SliceJob2
{
	/// <summary>The cancelled/failed flag that Abort also sets.</summary>
	private bool cancelled { get => failedFlag; set => failedFlag = value; }

	private bool running { get => runningFlag; set => runningFlag = value; }

	public Dictionary<Type, string> GetExceptionMessages() => GetErrorMessagesByType();
}
