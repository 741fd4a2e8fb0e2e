/*
 * Runs a file or folder import as a background task and reports the outcome through the inherited
 * configuration callback. DoWork builds DataOptions from the path and then imports while handing
 * IsFailed to ImportFiles as a delegate. Setup failure and exceptions report (true, null, message)
 * and set failedFlag.
 */
using System;

internal sealed class BackgroundLoadJob : ComputeTask
{
	private string filePath;

	private string extension;

	private bool isFolder;

	private DataOptions options;

	public BackgroundLoadJob(CommandCallback callback, LogCallback log, string path, bool folder)
		: base(callback, log)
	{
		filePath = path;
		isFolder = folder;
		if (!isFolder)
		{
			// Stays null for folders, so a folder's creation-failure message ends with an empty
			// line after the newline.
			extension = FileUtils.GetLowerExtension(path);
		}
	}

	protected override void DoWork()
	{
		options = DataOptions.CreateFromFile(filePath, isFolder);
		if (options == null)
		{
			failedFlag = true;
			configuration.Invoke(true, null, ResourceStrings2.ngi() + Environment.NewLine + extension);
			return;
		}
		try
		{
			options.ImportFiles(new Func<bool>(IsFailed));
			if (IsFailed())
			{
				configuration.Invoke(true, null, null);
			}
		}
		catch (Exception ex)
		{
			failedFlag = true;
			configuration.Invoke(true, null, ResourceStrings2.ldk() + Environment.NewLine + ex.Message);
			return;
		}
		// This completion call also follows a reported failure. Only a null options result or an
		// exception returns before it.
		configuration.Invoke(false, options, null);
	}
}
