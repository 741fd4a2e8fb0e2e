/// <summary>
/// Holds one Guid setting, Guid.Empty until assigned, which the MachineId property reads and writes
/// unchanged.
/// </summary>
internal sealed class MachineIdentity2 : SettingsBase
{
	private System.Guid machineId = System.Guid.Empty;
	public MachineIdentity2()
	{
	}
	[GuidConverter("MachineId", null)]
	public System.Guid MachineId
	{
		get
		{
			return this.machineId;
		}
		set
		{
			this.machineId = value;
		}
	}
}
