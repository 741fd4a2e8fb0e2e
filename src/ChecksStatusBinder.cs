/// <summary>
/// The state of the active tool panel's action (apply / run checks): whether it can be used now, and
/// its status text. Panels set it under the names below; the view listens to the events.
/// </summary>
internal static class ChecksStatusBinder
{
    private static bool enabled;
    private static string status = string.Empty;

    public static event Action<bool> EnabledChanged;

    public static event Action<string> StatusChanged;

    public static bool GetEnabled() => enabled;

    public static string GetStatus() => status;

    public static void SetEnabled(bool value)
    {
        if (enabled == value)
            return;
        enabled = value;
        EnabledChanged?.Invoke(value);
    }

    public static void IsActive(bool value) => SetEnabled(value);

    public static void SetVisible(bool value) => SetEnabled(value);

    /// <summary>Locks the action (false unlocks it).</summary>
    public static void IsLocked(bool value) => SetEnabled(!value);

    public static void SetStatus(string text)
    {
        status = text ?? string.Empty;
        StatusChanged?.Invoke(status);
    }
}
