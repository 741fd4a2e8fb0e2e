/*
 * Holds one Guid, MachineId, which starts as Guid.Empty and carries an editor attribute.
 */
using System;

internal sealed class MachineIdentity : AttributeDescriber
{
    [GuidPropertyEditor("MachineId", null)]
    public Guid MachineId { get; set; } = Guid.Empty;
}
