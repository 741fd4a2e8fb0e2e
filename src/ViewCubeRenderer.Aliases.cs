/// <summary>The rotation state and draw call that ModelView and the picker (RenderTarget) use.</summary>
internal sealed partial class ViewCubeRenderer
{
    public bool IsRotating => b_motion;

    /// <summary>Draws the cube in the view's corner; with pick true only the pick colours are drawn.</summary>
    public void Render(int width, int height, float scale, bool pick) => Draw(width, height, scale, pick);
}
