public abstract partial class CommandBase
{
    /// <summary>The command runs only with a selection (RequiresSelection).</summary>
    public void SetRequiresSelection(bool value) => RequiresSelection = value;
}
