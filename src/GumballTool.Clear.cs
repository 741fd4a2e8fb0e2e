/// <summary>The name the deselect-all command uses to take the gumball off an emptied selection.</summary>
internal sealed partial class GumballTool
{
    public void Clear() => ResetDragState();
}
