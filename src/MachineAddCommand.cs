/*
 * Adds a printer machine by type id. Run downloads the machine definition through SettingsManager
 * and reports progress messages to the console. In the completion callback, marshalled to the UI
 * thread, it stores the machine, assigns owner ids, logs any slice format warning, adds it to the
 * scene's machine list and makes its name unique. The calling thread polls a pending flag every
 * 100 ms until the callback clears it. It returns Success only if a machine was assigned.
 */
using System;
using System.Threading;

internal sealed class MachineAddCommand : ElementBase2
{
	public MachineAddCommand() : base(EncodedStringTable.LookupString(-2032662463))
	{
		SetCategory(EncodedStringTable.LookupString(-2032662463));
		SetDescription(EncodedStringTable.LookupString(-2032662463));
		SetDirty(false);
		SetPreview(true);
		SetSortOrder(1);
	}

	public override string GetTag() => EncodedStringTable.LookupString(-2032662463);

	public override string GetDescription() => EncodedStringTable.LookupString(-2032662463);

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}

	public CommandResult Run(TypeIdHolder o)
	{
		var manager = new SettingsManager();
		FCore.pelleria.Machine machine = null;
		bool pending = true;

		// Only the progress message is logged; the current, total and detail values are ignored.
		manager.DownloadMachine(1, o.TypeId, true,
			(message, current, total, detail) => AppStartup.LogConsole(message),
			(failed, result, error) =>
			{
				SelectionHelper.InvokeOnUiThread(() =>
				{
					if (failed)
					{
						if (!string.IsNullOrEmpty(error))
						{
							AppStartup.LogConsole(error);
						}
					}
					else
					{
						machine = (FCore.pelleria.Machine)result;
						machine.AssignOwnerIds();

						var sliceFormat = AppStartup.GetCommandRouter().GetSliceFormatWarning(machine.SliceFormatId);

						if (!string.IsNullOrEmpty(sliceFormat))
						{
							AppStartup.LogConsole(sliceFormat);
						}

						SceneState.GetSettings().Machines2.Add(machine);
						SceneState.EnsureUniqueMachineName(machine);
					}
				});

				// Cleared outside the UI-thread lambda, so the wait loop below ends as soon as the
				// callback reaches this point.
				pending = false;
			});

		// Blocks the caller, and ends only when the completion callback has run.
		while (pending)
		{
			Thread.Sleep(100);
		}

		// A failed download never assigns the machine, so it stays null and the result is Error.
		if (machine == null)
		{
			return CommandResult.Error;
		}

		AppStartup.LogConsole(machine.Id.ToString() + EncodedStringTable.LookupString(-2032513257) + machine.Name + EncodedStringTable.LookupString(-2032662362));

		return CommandResult.Success;
	}

	public override CommandResult Run(params string[] args)
	{
		var o = new TypeIdHolder();
		if (!o.TryParse(args))
		{
			return CommandResult.InvalidArguments;
		}

		return Run(o);
	}

	public override void Save()
	{
		var o = new TypeIdHolder();
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + o.DescribeProperties());
	}
}
