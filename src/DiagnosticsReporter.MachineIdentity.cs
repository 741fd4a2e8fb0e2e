internal sealed class MachineIdentity : SettingsBase
{
    /// <summary>
    /// Guid.Empty marks that no machine identifier has been assigned yet, so code reading MachineId
    /// should treat an all-zero value as unset.
    /// </summary>
    private System.Guid _machineId = System.Guid.Empty;

    [GuidConverter("MachineId", null)]
    public System.Guid MachineId
    {
        get
        {
            return _machineId;
        }
        set
        {
            // The setter stores any value without checks, including Guid.Empty, which returns the
            // identity to the unassigned state.
            _machineId = value;
        }
    }
}
