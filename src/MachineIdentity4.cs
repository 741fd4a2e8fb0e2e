/*
 * Property-grid object that exposes one Guid, initially Guid.Empty, through a GUID editor.
 */
using System;

internal sealed class MachineIdentity4 : AttributeDescriber
{
    private Guid machineId = Guid.Empty;

    public MachineIdentity4()
    {
    }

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
