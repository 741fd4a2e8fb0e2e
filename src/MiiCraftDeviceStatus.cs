/*
 * Keeps a device's state, name, error code and ready flag in plain fields with getters and
 * setters, and ToString turns them, with lastUpdate, into a labelled text report. The setters do
 * no checks, so the report shows whatever values were set last.
 */
using FCore.fprinterconnect;
using FCore.fprinterconnect.miicraft;

internal sealed class MiiCraftDeviceStatus : FDeviceStatus
{
    private FMiiCraftState state;

    public FMiiCraftState GetState()
    {
        return state;
    }

    public void SetState(FMiiCraftState value)
    {
        state = value;
    }

    private string name;

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    private int errorCode;

    public int GetErrorCode()
    {
        return errorCode;
    }

    public void SetErrorCode(int value)
    {
        errorCode = value;
    }

    /// <summary>
    /// Stays false, the default for bool, until SetReady is called.
    /// </summary>
    private bool ready;

    public bool IsReady()
    {
        return ready;
    }

    public void SetReady(bool value)
    {
        ready = value;
    }

    public override string ToString()
    {
        // Each line joins a ResourceStrings label with one value and ends with
        // Environment.NewLine, so the text ends in a newline; the name goes through
        // GeometryExtensions.ToStringOrEmpty rather than ToString.
        string text = ResourceStrings.GetString(1582474515) + lastUpdate.ToString() + System.Environment.NewLine +
            ResourceStrings.GetString(1582474659) + GeometryExtensions.ToStringOrEmpty(GetName()) + System.Environment.NewLine +
            ResourceStrings.GetString(1582474634) + GetState().ToString() + System.Environment.NewLine +
            ResourceStrings.GetString(1582474825) + IsReady().ToString() + System.Environment.NewLine +
            ResourceStrings.GetString(1582474871) + GetErrorCode().ToString() + System.Environment.NewLine;
        return text;
    }
}
