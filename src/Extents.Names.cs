/// <summary>Caller names for the corner points when an Extents holds a triangle.</summary>
public partial struct Extents
{
    public Vector33[] CornerPoints { get => Corners; set => Corners = value; }

    public Vector33[] Vertices { get => Corners; set => Corners = value; }
}
