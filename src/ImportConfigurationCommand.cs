/*
 * Command that imports a configuration file. Interactively, OnChanged shows an open-file dialog
 * and passes the chosen path to ImportFile; from arguments, Run parses them into
 * StoragePathSettings and calls ImportFile too. ImportFile loads the settings and checks the
 * machines path. Only then does it make the loaded settings current, report success, refresh the
 * main window and publish ModelLoadedMessage. Failures are shown or logged and return
 * CommandResult.Error.
 */
using System;
using System.Collections.Generic;
using FCore.code;

[ToolbarHint("Import Configuration", CommandCategory.File, "Allows you to import a predefined configuration file (.xml)")]
internal sealed class ImportConfigurationCommand : ElementBase2
{
    public ImportConfigurationCommand() : base(EncodedStringTable.LookupString(-2032531820))
    {
        this.SetCategory(EncodedStringTable.LookupString(-2032488618));
        this.SetDescription(EncodedStringTable.LookupString(-2032488618));
        this.SetElementType(typeof(GradientSketch));
        this.SetHelpText(LocalizedStrings.ImportConfigurationHelp());
        this.SetPreview(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText145();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText145();
    }

    protected override void OnChanged(EventArgs e)
    {
        using (var dialog = AppStartup.dialogFactory.CreateFileDialog())
        {
            // The dialog offers one filter entry, and ImportFile runs only when the dialog returns
            // true.
            if (dialog.ShowOpenDialog(new List<TemplateEntry>
                {
                    new(EncodedStringTable.LookupString(-2032662590), EncodedStringTable.LookupString(-2032662572))
                }, false, false, LocalizedStrings.LocalizedText291(), -1))
            {
                var settings = new StoragePathSettings();
                settings.StoragePath = dialog.GetSelectedFile();
                this.ImportFile(settings);
            }
        }
    }

    public CommandResult ImportFile(StoragePathSettings settings)
    {
        PelleRia loadedSettings;
        // A null or empty path is logged and rejected before anything is loaded.
        if (string.IsNullOrEmpty(settings.StoragePath) || settings.StoragePath.Length == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032663008));
            return CommandResult.Error;
        }
        try
        {
            var imported = SettingsManager.LoadSettings(settings.StoragePath);
            loadedSettings = imported;
            // Folder paths are reset on the loaded object itself, before it is checked or applied.
            SettingsManager.ResetFolderPaths(imported);
            var error = SettingsHelper.GetMachinesPath(loadedSettings);
            // A non-empty string from GetMachinesPath is treated as an error message. In that case
            // the loaded settings are never applied to SceneState.
            if (!string.IsNullOrEmpty(error))
            {
                AppStartup.GetErrorLogger().ShowError(error);
                return CommandResult.Error;
            }
            // The loaded settings become current only after the check passes.
            SceneState.SetSettings(loadedSettings);
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText3232() + EncodedStringTable.LookupString(-2032513257) + settings.StoragePath, LocalizedStrings.LocalizedText2312());
            // If there is no main window, the refresh is skipped, but the message is still
            // published.
            AppStartup.GetMainWindow()?.RefreshView();
            MessageBus.GetInstance().Publish<ModelLoadedMessage>(new ModelLoadedMessage());
            return CommandResult.Success;
        }
        catch (Exception e)
        {
            // Any exception raised while loading or applying is reported with its message, and the
            // command returns Error.
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + e.Message);
            return CommandResult.Error;
        }
    }

    public override CommandResult Run(params string[] args)
    {
        var settings = new StoragePathSettings();
        // Arguments that fail to parse give InvalidArguments without an import attempt.
        if (!settings.Parse(args))
        {
            return CommandResult.InvalidArguments;
        }
        return this.ImportFile(settings);
    }

    public override void Save()
    {
        var settings = new StoragePathSettings();
        // This logs the command name, with a looked-up substring removed, followed by the property
        // description of a fresh StoragePathSettings.
        AppStartup.LogConsole(this.GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) +
                 settings.DescribeProperties());
    }
}
