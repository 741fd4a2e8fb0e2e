/*
 * Holds a machine GUID, edited through a GUID property editor, that stays Guid.Empty until set.
 */
using System;

internal sealed class MachineIdentity2 : AttributeDescriber
{
	private Guid machineId = Guid.Empty;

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
}
