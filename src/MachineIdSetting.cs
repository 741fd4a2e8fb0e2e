/// <summary>
/// Stores one Guid in a private field, read and written unchanged through the MachineId property,
/// which carries a GuidConverter attribute.
/// </summary>
internal sealed class MachineIdSetting : SettingsBase
{
    private Guid MyMachineId = Guid.Empty;
    public MachineIdSetting()
    {
    }
    [GuidConverter("MachineId", null)]
    public Guid MachineId
    {
        get
        {
            return this.MyMachineId;
        }
        set
        {
            MyMachineId = value;
        }
    }
}
