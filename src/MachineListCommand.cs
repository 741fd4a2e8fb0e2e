/*
 * Defines a console element whose Run writes one line per machine in the settings' Machines2 list,
 * made of id, a separator and name, and marks machines that have an update once the machine list
 * has loaded.
 */
using System;

internal sealed class MachineListCommand : ElementBase2
{
	public MachineListCommand() : base(EncodedStringTable.LookupString(-2032664405))
	{
		SetCategory(EncodedStringTable.LookupString(-2032664435));
		SetDescription(EncodedStringTable.LookupString(-2032664435));
		SetDirty(false);
		SetPreview(true);
		SetSortOrder(0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText044();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText044();
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
	}

	public override CommandResult Run(params string[] args)
	{
		foreach (FCore.pelleria.Machine machine in SceneState.GetSettings().Machines2)
		{
			string suffix = string.Empty;
			// Because of the && order, IsMachineUpdateAvailable is only asked once
			// machineListLoaded is true; before that every line gets an empty suffix.
			if (SceneState.machineListLoaded && SceneState.IsMachineUpdateAvailable(machine))
			{
				suffix = EncodedStringTable.LookupString(-2032664424);
			}
			AppStartup.LogConsole(machine.Id.ToString() + EncodedStringTable.LookupString(-2032513257) + machine.Name + suffix);
		}
		return CommandResult.Success;
	}

	public override void Save()
	{
		// Logs the element's name with one looked-up substring removed.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty));
	}
}
