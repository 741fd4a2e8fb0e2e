/*
 * Carries a machine id and two merge choices, one for print profiles and one for support profiles.
 * Attributes tell a property editor how to show each value. Until they are set, the id is
 * Guid.Empty and both merge options hold the enum's default value.
 */
using System;
using FCore.fui.Configuration.Dialogs;

internal sealed class MachineUpdateSettings : AttributeDescriber
{
	private Guid machineId = Guid.Empty;

	private MachineUpdateOptions.MergeOptions mergePrintProfiles;

	private MachineUpdateOptions.MergeOptions mergeSupportProfiles;

	[GuidPropertyEditor("MachineId", null)]
	public Guid MachineId
	{
		get
		{
			return machineId;
		}
		set
		{
			machineId = value;
		}
	}

	[@EnumSetting("MergePrintProfiles", null, typeof(MachineUpdateOptions.MergeOptions), false)]
	public MachineUpdateOptions.MergeOptions MergePrintProfiles
	{
		get
		{
			return mergePrintProfiles;
		}
		set
		{
			mergePrintProfiles = value;
		}
	}

	[@EnumSetting("MergeSupportProfiles", null, typeof(MachineUpdateOptions.MergeOptions), false)]
	public MachineUpdateOptions.MergeOptions MergeSupportProfiles
	{
		get
		{
			return mergeSupportProfiles;
		}
		set
		{
			mergeSupportProfiles = value;
		}
	}
}
