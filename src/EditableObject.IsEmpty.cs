public partial class EditableObject
{
    /// <summary>True for a hidden object, which lists skip (Bag.IsExcluded's twin).</summary>
    public bool IsEmpty() => !Visible;
}
