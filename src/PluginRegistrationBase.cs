/// <summary>
/// Abstract element base that sets a help text when constructed; RegisterPluginTypes clears
/// read-only on four host items and registers two types with the undo history.
/// </summary>
internal abstract class PluginRegistrationBase : ElementBase2
{
    public PluginRegistrationBase(string type) : base(type)
    {
        SetHelpText(LocalizedStrings.LocalizedText2823());
    }

    public void RegisterPluginTypes()
    {
        AppHost.primaryItem.SetReadOnly(false);
        AppHost.secondaryItem.SetReadOnly(false);
        AppHost.tertiaryItem.SetReadOnly(false);
        AppHost.quaternaryItem.SetReadOnly(false);
        SceneState.undoHistory.RegisterType(typeof(ChildLink));
        SceneState.undoHistory.RegisterType(typeof(TreeItemAdapter));
    }
}
