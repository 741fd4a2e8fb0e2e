/*
 * A File toolbar command that collects thin-support import options and then starts the normal file
 * import. OnChanged shows the settings dialog for the MaterialiseMagicsThinSupports key on the
 * import page. When the dialog returns true, it reads the applied FImportSupportSettings from the
 * main view and stores thickness, suffix and an imported flag in its public fields. It copies
 * those to CommandRegistry.ThinSupportImport and clicks the ImportFile command.
 */
using FCore.pelleria;
using System;

[ToolbarHint("Import magics thin supports", CommandCategory.File, "Import a set of files exported by Materialise magics with thin walled supports.", 0)]
internal sealed class ImportMagicsSupportsCommand : ElementBase2
    {
        public bool supportsImported;

        public float supportFilesThickness;

        public string supportFilesSuffix = String.Empty;

        public ImportMagicsSupportsCommand() : base(EncodedStringTable.LookupString(-2032664273))
        {
            this.SetCategory(EncodedStringTable.LookupString(-2032445632));
            this.SetDescription(EncodedStringTable.LookupString(-2032445632));
            this.SetHelpText(LocalizedStrings.LocalizedText291());
            this.SetModified(true);
            this.SetElementType(typeof(PathPainter));
        }

        public override string GetTag()
        {
            return LocalizedStrings.LocalizedText084();
        }

        public override string GetDescription()
        {
            return LocalizedStrings.LocalizedText084();
        }

        protected override void OnChanged(EventArgs a)
        {
            base.OnChanged(a);
            // Any false result leaves the fields and the registry values as they were, and no
            // import starts.
            if (SettingsDialog.Show(SettingPage.OptionsImport, SettingKey.MaterialiseMagicsThinSupports,
                    SceneState.GetSettings().ImportSupportSettings))
            {
                // The cast throws InvalidCastException if Apply returns any other type.
                var pelleriaSupport =  (FImportSupportSettings)AppStartup.GetMainView().Apply();
                this.supportFilesThickness = pelleriaSupport.SupportFilesThickness;
                this.supportFilesSuffix = pelleriaSupport.SupportFilesSuffix;
                this.supportsImported = true;
                // Hands the values to the thin-support import, which the file import reads, and runs it.
                (CommandRegistry.ThinSupportImport.SupportsImported, CommandRegistry.ThinSupportImport.SupportFilesSuffix, CommandRegistry.ThinSupportImport.SupportFilesThickness) = (supportsImported, supportFilesSuffix, supportFilesThickness);
                CommandRegistry.ImportFile.PerformClick();
            }
        }
    }
