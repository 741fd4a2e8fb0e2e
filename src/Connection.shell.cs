/// <summary>The empty connection Clone fills in.</summary>
public sealed partial class Connection
{
    private Connection()
    {
    }
}
