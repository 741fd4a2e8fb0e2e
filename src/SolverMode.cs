/// <summary>
/// How the exposure solver runs (default: automatic).
/// </summary>
public enum SolverMode
{
    Automatic,
    Manual,
}
