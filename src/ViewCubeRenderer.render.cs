/// <summary>Caller name used by ModelView: the cube is being dragged to rotate the view.</summary>
internal sealed partial class ViewCubeRenderer
{
    public bool IsRotating => b_motion;
}
