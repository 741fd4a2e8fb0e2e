/// <summary>Caller names used by NestingTask.</summary>
internal sealed partial class Profiler2 {
	/// <summary>Parts still waiting to be placed.</summary>
	public List<PathShape> nmh => Pending;

	/// <summary>Placed parts and fixed obstacles.</summary>
	public List<PathShape> nmj => Finished;

	/// <summary>Parts that found no place.</summary>
	public List<PathShape> nmk => Failed;

	/// <summary>Queues a movable part.</summary>
	public void nna(PathShape a) => QueueInitial(a);

	/// <summary>Adds a fixed part (an obstacle).</summary>
	public void nnb(PathShape a) => AddFinished(a);

	/// <summary>Sets the sheet outline.</summary>
	public void nnc(PathShape a) => SetActive(a);

	/// <summary>Places the next pending part.</summary>
	public void nnd() => ProcessNext();
}
