using System.Collections.Generic;

/// <summary>The panel's constructor: it creates the controls its fields name and lays them out.</summary>
internal sealed partial class ServicesPanel
{
    /// <summary>
    /// folderDialog picks the target folder, jobRunner lists and runs the printer's jobs, and
    /// fileName is the default subfolder name. The job list loads when the list button is pressed.
    /// </summary>
    public ServicesPanel(DialogBase folderDialog, IPrintMachine window, IJobRunner jobRunner, string fileName)
        : base(window, "UDP", true, true, false)
    {
        _folderDialog = folderDialog;
        _jobRunner = jobRunner;
        _Items = new List<ConfigLine>();
        _objectListView = AppStartup.Controls.CreateValueItem<ConfigLine>(null, string.Empty);
        _previewButton = AppStartup.Controls.CreateButton(Initialize, LocalizedStrings.LocalizedText1602());
        _folderNameLabel = AppStartup.Controls.CreateNamedItem(LocalizedStrings.LocalizedText2842(), string.Empty);
        _folderButton = AppStartup.Controls.CreateButton(ChooseFolder, "...");
        _subfolderNameLabel = AppStartup.Controls.CreateNamedItem(ResourceStrings2.FileNameText(), System.IO.Path.GetFileNameWithoutExtension(fileName ?? string.Empty));
        _progressBar = AppStartup.Controls.CreateProgressBar();
        _folderLink = AppStartup.Controls.CreateRuleSet(null);
        _subfolderLink = AppStartup.Controls.CreateRuleSet(null);
        _folderLabel = AppStartup.Controls.CreateGroup(string.Empty, null);
        _subfolderLabel = AppStartup.Controls.CreateGroup(string.Empty, null);
        BuildLayout();
    }

    /// <summary>
    /// The job list with its load button first, then the folder with its chooser, the subfolder
    /// name and the progress bar. The panel starts idle with nothing to run.
    /// </summary>
    private void BuildLayout()
    {
        anfg(true);
        _folderLink.SetValues(new float[] { 70f, 30f });
        _folderLink.ApplyValues(new object[] { _objectListView, _previewButton });
        _subfolderLink.SetValues(new float[] { 70f, 30f });
        _subfolderLink.ApplyValues(new object[] { _folderNameLabel, _folderButton });
        _subfolderLink.ApplyValues(new object[] { _subfolderNameLabel, string.Empty });
        _subfolderLink.ApplyValues(new object[] { _progressBar, string.Empty });
        _folderLabel.SetContent(_folderLink);
        _subfolderLabel.SetContent(_subfolderLink);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { _folderLabel, _subfolderLabel, PreviewControl });
        SetReadyState(false);
    }
}
