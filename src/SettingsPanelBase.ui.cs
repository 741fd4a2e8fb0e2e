/// <summary>Members of the panel under the names the attached-settings editor uses.</summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>The main (apply) button.</summary>
    protected IImageItem amov { get => mainItem; set => mainItem = value; }

    /// <summary>Sets the panel's title.</summary>
    protected void __n4c16ffcab53be51c17b256c4(string title) => SetName(title);

    /// <summary>The panel's control row (grid), as the selected-item panel adds it under its source.</summary>
    protected IDisplaySettings ContentBag => grid;

    /// <summary>The control row under the name the measurement panel uses.</summary>
    protected IDisplaySettings headerItem => grid;
}
