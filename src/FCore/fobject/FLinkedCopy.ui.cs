using FCore.objects;

namespace FCore.fobject;

public sealed partial class FLinkedCopy
{
    /// <summary>
    /// A linked copy of a part group (the ObjectGroup side of the model design): it links to the
    /// group's Id and stores the group's bounds centre plus the offset as its position, like the
    /// RenderContext constructor. The weight starts at zero, the base height a new part has.
    /// </summary>
    public FLinkedCopy(ObjectGroup partToLink, Vector3 offset) : base(partToLink.Name)
    {
        SetLinkedId(partToLink.Id);
        SetOffset(partToLink.GetSecondaryBounds().GetCenter() + offset);
        _stencilId = AppSettings.NextUniqueId(1);
        Visible = true;
        SetWeight(0f);

        GumballState = default;

        ResetAppearance();
    }
}
