/// <summary>
/// Something in the 3D view that a text label can point at: its name and the point the label is
/// anchored to. Labels find their entity by reference.
/// </summary>
public partial class SceneEntity
{
    public string Name;

    public Vector3 Position;

    public SceneEntity()
    {
    }

    public SceneEntity(string name, Vector3 position)
    {
        Name = name;
        Position = position;
    }
}
