/// <summary>
/// Holds one public offset vector, set from the constructor argument.
/// </summary>
internal sealed class OffsetState : ObjectBase
{
    public Vector33 Offset;

    public OffsetState(Vector33 constDir)
    {
        Offset = constDir;
    }
}
