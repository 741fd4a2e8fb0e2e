abstract partial class ModeBase
{
    /// <summary>
    /// Draws the mode's own overlay in the 3D view, after the scene; modes without one draw
    /// nothing.
    /// </summary>
    public virtual void Draw()
    {
    }
}
