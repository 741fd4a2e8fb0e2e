/// <summary>
/// Setter names some support commands call in their constructors. They sit where the readable
/// commands call SetIsDirty (between item type and category: the command is remembered as the
/// last used tool) and IsLocked (after the category: the command is shown in its menu).
/// </summary>
public abstract partial class CommandBase
{
}
