using System;
using System.Collections.Generic;

[ImageAttribute("Import Configuration", SettingsPage.File, "Allows you to import a predefined configuration file (.xml)", 0)]
internal sealed class ImportConfigurationCommand : CommandBase {
    public ImportConfigurationCommand()
        : base(ResourceStrings.GetString(1582518663)) {
        SetLabel(ResourceStrings.GetString(1582555137));
        SetTooltip(ResourceStrings.GetString(1582555137));
        SetItemType(typeof(LineSampleDrawing));
        SetCategory(ResourceStrings2.kuk());
        SetIsLoaded(true);
    }

    public override string Code() {
        return ResourceStrings2.lnn();
    }

    public override string __n2f613f4dfeabb1b45565e8fc() {
        return ResourceStrings2.lnn();
    }
    protected override void OnChanged(EventArgs e) {
        using (ProfileFileDialog fileService = AppHost.ajpf.__n9fb38ac9727929f0677769e7()) {
            // The import runs only if the dialog returns true.
            if (fileService.__na237b08343d77cf55d1a1ba0(new List<ExportFileName>() { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings.GetString(1582374337)) }, false, false, ResourceStrings2.mes(), -1)) {
                PathSetting comLine = new PathSetting();
                comLine.FilePath = fileService.__nd69e25cb96d537f7048739c5();
                ImportConfiguration(comLine);
            }
        }
    }
    public CommandResult ImportConfiguration(PathSetting parameters) {
        // A null or empty path is reported and returns Error without touching the current
        // settings.
        if (string.IsNullOrEmpty(parameters.FilePath) || parameters.FilePath.Length == 0) {
            AppHost.ajse(ResourceStrings.GetString(1582374381));
            return CommandResult.Error;
        }
        try {
            var pelleRia = ProjectActions.LoadSettings(parameters.FilePath);
            // A non-empty message means the loaded settings are rejected, and they are never
            // applied.
            var error_msg = SettingsHelper.GetMachineListPath(pelleRia);
            if (!string.IsNullOrEmpty(error_msg)) {
                AppHost.ajqe().__n05bf27b6f58461e8ff7dc360(error_msg);
                return CommandResult.Error;
            }

            // Settings are replaced only after loading and checking succeed, so a failure before
            // this point leaves the old ones in place.
            AppSettings.SetSettings(pelleRia);

            AppHost.ajqe().__n91dda341045a0987de75cd8d(ResourceStrings2.mrz() + ResourceStrings.GetString(1582503020) + parameters.FilePath, ResourceStrings2.mol());
            AppHost.ajpy()?.peq();

            // The refresh request is raised last, so its handlers see the new settings.
            EventBus.Instance().Register<RefreshRequest>(new RefreshRequest()); // invoke message handler
            return CommandResult.Success;
        }
        catch (Exception e) {
            AppHost.ajqe().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldk() + ResourceStrings.GetString(1582503739) + e.Message);
            return CommandResult.Error;
        }
    }
    /// <summary>
    /// Parses the arguments into a PathSetting. A parse failure returns InvalidArguments before any
    /// file is read.
    /// </summary>
    public override CommandResult ImportConfiguration(params string[] parameters) {
        PathSetting command_line = new PathSetting();
        if (!command_line.__ndaa998afc9fc027477681189(parameters)) {
            return CommandResult.InvalidArguments;
        }
        return ImportConfiguration(command_line);
    }
    public override void Commit() {
        PathSetting commandLine = new PathSetting();
        AppHost.ajse(__n8489a3e36a4dced3fe05c84d().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + commandLine.kgs());
    }
}
