/*
 * A Move toolbar command for automatic part orientation. A click opens an AutoOrientPanel when the
 * main window allows one. The panel's path, Run with a log, context and settings, and the argument
 * path, Run with strings, both end in StartOrientation. StartOrientation checks the selected
 * parts, installs a new OrientationWorkspace as the active workspace and starts it. It then
 * returns BackgroundWorkStarted at once instead of waiting for a result. Save writes the command
 * name, with one looked-up string removed, plus a description of default settings to the console.
 */
using System;

[ToolbarHint(CommandCategory.Move, "With the orientation tool you have everything to orient your model automatically according to some decision critiria. (minimum critical surface, build time etc.). You can also orient your model to a face.  ", 0)]
internal sealed class OrientationTool : ElementBase2
{
    public OrientationTool() : base(EncodedStringTable.LookupString(-2032532818))
    {
        SetCategory(EncodedStringTable.LookupString(-2032450777));
        SetDescription(EncodedStringTable.LookupString(-2032473773));
        this.SetHelpText(LocalizedStrings.LocalizedText297());
        SetElementType(typeof(ArcIcon));
        SetPreview(true);
        SetSortOrder(2);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText297();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.OrientationDescription();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // If CanOpen refuses, the click does nothing.
        if (AppStartup.GetMainWindow().CanOpen<AutoOrientPanel>())
        {
            var toolItem = AppStartup.dialogFactory.GetToolItem(EncodedStringTable.LookupString(-2032648797), false);
            var pop = new AutoOrientPanel(toolItem);
            PlaceElement(pop, toolItem);
        }
    }

    /// <summary>The name the orientation panel calls (AppHost.commandRunner).</summary>
    public CommandResult Run(LogCallback log, ExportContext2 context, AutoOrientationSettings settings) => StartOrientation(log, context, settings);

    public CommandResult StartOrientation(LogCallback log, ExportContext2 context, AutoOrientationSettings settings)
    {
        if (!SelectionHelper.ValidateSelection(settings.selectedParts, false))
        {
            // An invalid selection returns Cancelled and leaves the active workspace unchanged.
            return CommandResult.Cancelled;
        }

        SceneState.SetActiveWorkspace(new OrientationWorkspace(log, context, SceneState.GetMachine(), settings));
        // The workspace must be set active first, since Start2 is called on whatever
        // GetActiveWorkspace returns.
        SceneState.GetActiveWorkspace().Start2(false);
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Run(params string[] args)
    {
        // Arguments that fail to parse return InvalidArguments before any selection check. On
        // success, no log or export context exists, so both are passed as null.
        var settings = new AutoOrientationSettings();
        if (!settings.ParseArguments(args))
        {
            return CommandResult.InvalidArguments;
        }

        return StartOrientation(null, null, settings);
    }

    public override void Save()
    {
        // A fresh settings object is described, so the console shows its defaults rather than
        // values from any run.
        var settings = new AutoOrientationSettings();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), String.Empty) + EncodedStringTable.LookupString(-2032513257) + settings.DescribeProperties());
    }
}
