/// <summary>
/// Where one letter of an engraved or embossed text goes on a model: its start point, the
/// surface normal there, the writing direction and the index of the hit triangle (-1: none).
/// </summary>
internal sealed class LetterPlacement
{
    private readonly Vector3 position;
    private readonly Vector3 normal;
    private readonly Vector3? direction;
    private readonly int faceIndex;

    public LetterPlacement(Vector3 position, Vector3 normal, Vector3? direction, int faceIndex)
    {
        this.position = position;
        this.normal = normal;
        this.direction = direction;
        this.faceIndex = faceIndex;
    }

    public Vector3 GetPosition() => position;

    public Vector3 GetNormal() => normal;

    /// <summary>Writing direction, or null when it is not known.</summary>
    public Vector3? GetDirection() => direction;

    public int GetFaceIndex() => faceIndex;
}
