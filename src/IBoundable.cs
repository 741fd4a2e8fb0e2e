/// <summary>
/// A scene object with a primary box (its meshes) and a secondary box (with supports and attached
/// objects).
/// </summary>
public interface IBoundable
{
    BoundingBox2 GetPrimaryBounds();

    BoundingBox2 GetSecondaryBounds();
}
