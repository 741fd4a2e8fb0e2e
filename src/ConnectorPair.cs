/// <summary>
/// Holds two Vector3 points as public fields, which the constructor sets together.
/// </summary>
internal sealed class ConnectorPair
{
    public Vector3 First;

    public Vector3 Second;

    public ConnectorPair(Vector3 first, Vector3 second)
    {
        First = first;
        Second = second;
    }
}
