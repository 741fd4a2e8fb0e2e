/// <summary>Ending the use of a shader program (Gallaren.cs).</summary>
internal abstract partial class ToolBase
{
    /// <summary>Stops using this program after a draw: it is no longer the current one.</summary>
    public void Release()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
