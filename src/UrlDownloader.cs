/*
 * Downloads the bytes at Url as a compute task. DoWork starts an asynchronous WebClient download,
 * and each rise in progress is passed to GetContext().Invoke. The completion handler ends the run
 * by sending the configuration callback either an error text or the decrypted bytes. Abort cancels
 * a busy client while the run is marked running.
 */
using System;
using System.Net;

internal sealed class UrlDownloader : ComputeTask, IComputeJob, IDisposable
{
	public string Url;
	WebClient client;
	/// <summary>
	/// Highest percentage reported so far. It is reset to 0 before each download, so a repeated
	/// percentage is not sent twice.
	/// </summary>
	int lastProgress;

	public UrlDownloader (CommandCallback callback, LogCallback log, string url) : base (callback, log)
	{
		Url = url;
	}

	protected override void DoWork ()
	{
		using (WebClient webClient = new WebClient ())
		{
			try
			{
				client = webClient;
				webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.HandleProgress);
				webClient.DownloadDataCompleted += delegate (object sender, DownloadDataCompletedEventArgs e)
		   {
			   // Cleared first, so Abort does nothing once the download has finished.
			   runningFlag = false;
			   if (e.Error != null)
			   {
				   if (configuration != null)
				   {
					   configuration (true, null, ResourceStrings2.ldf () + ResourceStrings.GetString (1582503551) + Environment.NewLine + e.Error.Message);
				   }
			   }
			   else if (failedFlag)
			   {
				   if (configuration != null)
				   {
					   configuration (true, null, ResourceStrings2.ksg ());
				   }
			   }
			   else
			   {
				   byte[] array = Crypto.DecryptBytes (e.Result, ThemeConfig.GetWhiteLabel ());
				   if (configuration != null)
				   {
					   configuration (false, array, null);
				   }
			   }
		   };
				lastProgress = 0;
				webClient.DownloadDataAsync (new Uri (Url));
			}
			catch (Exception ex)
			{
				runningFlag = false;
				if (configuration != null)
				{
					configuration (true, null, ResourceStrings2.ldf () + ResourceStrings.GetString (1582503551) + Environment.NewLine + ex.Message);
				}
			}
		}
	}

	public override void Abort ()
	{
		if (!runningFlag)
		{
			return;
		}
		if (client != null && client.IsBusy)
		{
			client.CancelAsync ();
		}
		base.Abort ();
	}

	void HandleProgress (object sender, DownloadProgressChangedEventArgs e)
	{
		if (e.ProgressPercentage > lastProgress)
		{
			lastProgress = e.ProgressPercentage;
			// Total size in millions of bytes: 2,500,000 bytes gives 2.5.
			float num = (float)e.TotalBytesToReceive / 1000000f;
			string obj = string.Format (ResourceStrings.GetString (1582535161), new object[]
			{
				 e.UserState,
				 e.ProgressPercentage,
				 num
			});
			GetContext ().Invoke (obj, e.ProgressPercentage, 100, string.Empty);
		}
	}
}
