using System;

/// <summary>
/// Sent on the event bus when the support profiles of a machine changed (for example after
/// profiles were copied to it); the guid is the machine id.
/// </summary>
internal sealed class SupportProfilesMessage : IModelItem
{
    private Guid machineId;

    public Guid GetGuid()
    {
        return machineId;
    }

    public void SetGuid(Guid value)
    {
        machineId = value;
    }
}
