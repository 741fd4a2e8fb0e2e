namespace FCore.objects
{
    /// <summary>Move and turn calls of the main window's nudge shortcuts (ToolHostController.OnKeyDown).</summary>
    public partial class RenderContext
    {
        public void Translate(Vector3 offset) => Translate(offset.X, offset.Y, offset.Z);

        /// <summary>
        /// Turns the object by angle about the axis (x, y, z) through the centre of its primary box;
        /// (0, 0, 1) with angle 5 turns it 5 about Z.
        /// </summary>
        public void Rotate(float x, float y, float z, float angle) => RotateAround(x * angle, y * angle, z * angle, GetPrimaryBox().GetCenter());
    }
}
