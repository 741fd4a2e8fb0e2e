/// <summary>The line buffer's constructor: it draws in Lines mode, so each pick spans two vertices.</summary>
internal sealed partial class PathRenderer
{
    public PathRenderer(string name) : base(name, 2)
    {
    }
}
