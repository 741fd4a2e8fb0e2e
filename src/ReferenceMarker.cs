/// <summary>
/// A marker attached to a part for reference only (measurements, orientation); it is a special
/// item that is not printed.
/// </summary>
public class ReferenceMarker : AttachedObjectGroup
{
    public ReferenceMarker()
    {
    }

    public ReferenceMarker(ObjectGroup owner, FAttachedObjectSettings settings, string name)
        : base(owner, settings, name)
    {
    }
}
