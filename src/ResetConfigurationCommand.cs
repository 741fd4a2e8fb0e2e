/*
 * A toolbar command that asks for confirmation, reloads the settings, and restores a default
 * machine if none remain. It then publishes a model-loaded message and reloads the main window's
 * view. The constructor only sets the title, category, icon type and help text. All the work
 * happens in OnChanged.
 */
using System;
using System.Runtime.CompilerServices;

[ToolbarHint("Reset Configuration", CommandCategory.File, "Resets the configuration file to the default configuration", 0)]
internal sealed class ResetConfigurationCommand : ElementBase2
{
    public ResetConfigurationCommand()
        : base(EncodedStringTable.LookupString(-2032531754))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480908));
        SetDescription(EncodedStringTable.LookupString(-2032480908));
        SetElementType(typeof(ArcIconDrawing));
        SetModified(true);
        SetHelpText(LocalizedStrings.ResetConfigurationHelpText());
    }

    [SpecialName]
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1802();
    }

    [SpecialName]
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1802();
    }

    protected override void OnChanged(EventArgs e)
    {
        // If the first question is declined, nothing changes. The answer to the second question is
        // passed to ReloadSettings as its flag.
        if (AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.LocalizedText1812(), LocalizedStrings.ResetConfigurationCaption()))
        {
            SettingsManager.ReloadSettings(AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.ResourceText264(), LocalizedStrings.ResourceText263()));
            // If the machine list is empty after the reload, a default machine is created through
            // a dialog-backed machine list screen before the message and view refresh.
            if (SceneState.GetSettings().Machines2.Count == 0)
            {
                new MachineListScreen(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032649041), true)).EnsureDefaultMachine();
            }

            MessageBus.GetInstance().Publish<ModelLoadedMessage>(new ModelLoadedMessage());
            AppStartup.GetMainWindow().ReloadView();
        }
    }
}
