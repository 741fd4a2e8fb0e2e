/// <summary>
/// A panel that hosts a control of another UI toolkit (the ERP vendor's profile editor,
/// Axtra3D.Bridge.SDK.GUI.Avalonia.AxtraControl) for a tool. The toolkit is not available here, so
/// the host only records what it would show and says so when shown.
/// </summary>
internal sealed class ViewHost
{
    public ViewHost()
    {
    }

    public ViewHost(IToolItem tool, Type controlType)
    {
        Tool = tool;
        ControlType = controlType;
    }

    public IToolItem Tool { get; }

    public Type ControlType { get; }

    public void Show()
    {
        AppHost.ShowMessage("The view " + (ControlType?.Name ?? string.Empty) + " needs its host application, which is not available.");
    }
}
