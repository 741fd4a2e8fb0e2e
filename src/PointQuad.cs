/// <summary>
/// Holds four ordered points (start, second, third and end), which the constructor sets together.
/// </summary>
public struct PointQuad
{
    public Vector33 StartPoint;
    public Vector33 SecondPoint;
    public Vector33 ThirdPoint;
    public Vector33 EndPoint;

    public PointQuad(Vector33 startPoint, Vector33 secondPoint, Vector33 thirdPoint, Vector33 endPoint)
    {
        StartPoint = startPoint;
        SecondPoint = secondPoint;
        ThirdPoint = thirdPoint;
        EndPoint = endPoint;
    }
}
