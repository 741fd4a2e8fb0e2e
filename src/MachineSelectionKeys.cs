using System;

/// <summary>
/// Keys naming the selected machine.
/// </summary>
public static class MachineSelectionKeys
{
    /// <summary>
    /// True when the key is the machine's id (as text, case ignored).
    /// </summary>
    public static bool IsSelected(string key, Guid machineId)
    {
        if (string.IsNullOrEmpty(key))
            return false;
        return Guid.TryParse(key, out Guid id) ? id == machineId : string.Equals(key, machineId.ToString(), StringComparison.OrdinalIgnoreCase);
    }
}
