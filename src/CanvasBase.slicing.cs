/// <summary>The name an icon painter uses for the canvas's text (its name).</summary>
internal partial class CanvasBase
{
    protected string akeh => Name;
}
