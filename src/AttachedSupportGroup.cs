/// <summary>
/// A support structure attached to a part (listed with the supports in the object tree).
/// </summary>
public class AttachedSupportGroup : AttachedObjectGroup
{
    public AttachedSupportGroup()
    {
    }

    public AttachedSupportGroup(ObjectGroup owner, FAttachedObjectSettings settings, string name)
        : base(owner, settings, name)
    {
    }
}
