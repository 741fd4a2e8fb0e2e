using System.Threading;

internal sealed class DelayedRefresh : ChartViewBase
{
	private sealed class ActivationHandler
	{
		public ItemEventArgs window;

		internal void BringWindowToFront(object sender, global::System.EventArgs e)
		{
			window.FBringToFront();
			window.SetTopMost(true);
		}
	}

	private bool isActive;

	public int delayMilliseconds;

	public DelayedRefresh(ItemEventArgs model, string title) : base(model, title)
	{
	}

	/// <summary>
	/// Does nothing while inactive. A positive delay blocks the calling thread before the refresh,
	/// and is skipped when AppHost.HasWindows is set.
	/// </summary>
	public void Run()
	{
		if (isActive)
		{
			if (delayMilliseconds > 0 && !AppHost.HasWindows)
			{
				Thread.Sleep(delayMilliseconds);
			}
			ViewRefresher.RefreshAll();
		}
	}

	protected override void OnPrimaryChanged(object sender, global::System.EventArgs e)
	{
	}

	protected override void OnSecondaryChanged(object sender, global::System.EventArgs e)
	{
	}
}
