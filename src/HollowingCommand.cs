using System;

/// <summary>
/// The window layer's hollowing command (CommandRegistry.Hollowing): it opens the hollowing panel (ScanSettingsPage, named and
/// drawn as its command) on the window's parts, and starts the panel's shell build. The scene layer's is HollowOperation.
/// </summary>
internal sealed class HollowingCommand : CommandBase
{
    // The slot's name, category, tooltip and icon stay those of HollowOperation, which filled it before.
    public HollowingCommand() : base(EncodedStringTable.LookupString(-2032533465))
    {
        SetCategory(EncodedStringTable.LookupString(-2032487884));
        SetTooltip(EncodedStringTable.LookupString(-2032487545));
        SetItemType(typeof(ShapeDefaults));
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (AppHost.GetPanelHost().CanAdd<ScanSettingsPage>())
        {
            ISceneNode node = AppHost.SceneRoot.FindNode(ResourceStrings2.lmg(), false);
            AddEntry(new ScanSettingsPage(node), node);
        }
    }

    /// <summary>Starts the shell build (MeshBuildTask) as the active job; done runs when it ends.</summary>
    public CommandResult StartHollowing(LogCallback log, CommandCallback done, HollowingSettings settings)
    {
        AppSettings.SetActiveView(new MeshBuildTask(log, done, settings));
        AppSettings.GetActiveView().Run(false);
        return CommandResult.BackgroundWorkStarted;
    }
}
