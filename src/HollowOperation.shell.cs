/// <summary>The hollowing start of the model panel (roxmlSettings): its settings carry the models as RenderContexts.</summary>
internal sealed partial class HollowOperation
{
    /// <summary>Starts the shell build (MeshBuildTask) as the active job; done runs when it ends.</summary>
    public CommandResult gfu(LogCallback log, CommandCallback done, HollowingSettings settings)
    {
        AppSettings.SetActiveView(new MeshBuildTask(log, done, settings));
        AppSettings.GetActiveView().Run(false);
        return CommandResult.BackgroundWorkStarted;
    }
}
