/// <summary>Which points a path search starts from: local minima or edges.</summary>
public enum PathMode
{
    Minima = 0,
    Edge = 1,
}
