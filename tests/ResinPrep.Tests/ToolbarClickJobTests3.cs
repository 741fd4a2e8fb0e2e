using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

// Toolbar/menu items of the main window run from their click (the command's RaiseChanged, as MainForm.CreateMenuItem's handler calls it).
[Collection(nameof(PrinterJobTests))]
public class ToolbarClickJobTests3
{
    // What the error logger records over the click, in console mode (questions read the console: none given answers no).
    private static string[] Logged(Action click)
    {
        bool console = AppStartup.consoleMode;
        TextReader input = Console.In;
        ErrorLogger previous = AppStartup.GetErrorLogger(), logger = new DefaultErrorLogger();
        AppStartup.consoleMode = true;
        Console.SetIn(new StringReader(string.Empty));
        AppStartup.SetErrorLogger(logger);
        try { click(); return logger.GetEntries().ToArray(); }
        finally { AppStartup.consoleMode = console; Console.SetIn(input); AppStartup.SetErrorLogger(previous); }
    }

    private static string[] Texts(System.Windows.Forms.Form form) => PrinterJobTests.Controls(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray();

    [Fact]
    public void NewDocumentWithNothingToLoseEmptiesTheSceneAndResetsTheView() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SceneState.stlObjects.Add(new ObjectGroup("cube"));
        SceneState.undoHistory = new ProfileRegistry();
        SceneState.isDirty = true;
        new NewDocumentCommand().RaiseChanged();
        Assert.Empty(SceneState.stlObjects);
        Assert.False(SceneState.isDirty);
    });

    [Fact]
    public void VersionOpensTheInfoScreenWithItsCaptionAndTheCopyrightYear()
    {
        string[] shown = null;
        int ticks = PrinterJobTests.Modal(() => new VersionCommand().RaiseChanged(), (tick, buttons, form) => { shown = Texts(form); return true; });
        Assert.Equal(1, ticks);
        Assert.Contains(string.Format(ResourceStrings.GetString(1582481864), ThemeConfig.GetTitleLabel()), shown);
        Assert.Contains(DateTime.Now.Year.ToString(), shown);
    }

    [Fact]
    public void OpenPanelShowsTheLicenceAgreement()
    {
        string[] shown = null;
        Assert.Equal(1, PrinterJobTests.Modal(() => new OpenPanelCommand().RaiseChanged(), (tick, buttons, form) => { shown = Texts(form); return true; }));
        Assert.Contains(ResourceStrings2.mid(), shown);
        Assert.Contains(string.Format(ResourceStrings2.ldq(), ThemeConfig.GetCloseLabel()), shown);
    }

    [Fact]
    public void ImportingThinSupportsShowsItsSettingsAndCancellingRequestsNoImport() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string[] shown = null;
        var command = new ImportThinSupportsCommand();
        Assert.Equal(1, PrinterJobTests.Modal(() => command.RaiseChanged(), (tick, buttons, form) => { shown = Texts(form); return true; }));
        Assert.Contains(AppSettings.GetAppSettings().ImportSupportSettings.SupportFilesSuffix, shown);
        Assert.False(command.ImportRequested);
    });

    [Fact]
    public void MagicsHelpOpensTheUpdateFormWhoseCheckWithoutAServiceAddressIsReported()
    {
        string[] shown = null;
        string[] logged = Logged(() => Assert.Equal(6, PrinterJobTests.Modal(() => new MagicsHelpCommand().RaiseChanged(), (tick, buttons, form) => { shown = Texts(form); return tick > 5; })));
        Assert.Contains(ResourceStrings2.UpdateAvailableLabel(), shown);
        Assert.Equal(new[] { "info: " + ResourceStrings2.ErrorTitle() + ": No address of the vendor web service is set." }, logged);
    }

    [Fact]
    public void JoiningSupportMeshesWithFewerThanTwoPartsSelectedIsRefusedWithAnError()
    {
        Assert.Equal(new[] { "error: " + ResourceStrings2.ErrorTitle() + ": " + ResourceStrings2.mij() + ResourceStrings.GetString(1582526955) }, Logged(() => new JoinSupportMeshCommand().RaiseChanged()));
    }

    [Fact]
    public void CompactingSliceCurvesWithoutSliceFilesSaysSo()
    {
        AppSettings.LoadedModels.Clear();
        Assert.Equal(new[] { "info: " + ResourceStrings2.mbx() }, Logged(() => new CompactSliceCurvesCommand().RaiseChanged()));
    }

    [Fact]
    public void StlLinkWithoutAProgramAsksForOneAndDecliningKeepsTheSetup() => WindowJobTests.WithShownWindow((window, form) =>
    {
        AppSettings.GetMachineSetup().StlLinkPath = string.Empty;
        Assert.Equal(new[] { "question: " + ResourceStrings2.SelectLinkerQuestion() + ": " + ResourceStrings2.SelectLinkerTitle() + " -> False" }, Logged(() => new StlLinkExporter().RaiseChanged()));
        Assert.Equal(string.Empty, AppSettings.GetMachineSetup().StlLinkPath);
    });

    [Fact]
    public void LicenceActivationWithAnInvalidLicenceShowsTheReminderAndGrantsNothing() => WindowJobTests.WithShownWindow((window, form) =>
    {
        int lines = AppHost.ConsoleLines.Count;
        Logged(() => new LicenseActivationForm().RaiseChanged());
        Assert.Equal(new[] { ResourceStrings2.GetProductName() + ": no valid licence. Licensed features are not available." }, AppHost.ConsoleLines.Skip(lines));
        Assert.False(AppHost.GetLicense().IsValid());
    });

    [Fact]
    public void DiagnoseJobOpensItsPageWithTheRunButtonEnabledForOneSelectedPart() => SceneJobTests.InShownWindow(view =>
    {
        SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).SetMarked(true);
        var form = (System.Windows.Forms.Form)(object)AppStartup.GetMainWindow().GetForm();
        var before = PrinterJobTests.Controls(form).ToList();
        new DiagnoseJobCommand().RaiseChanged();
        var page = PrinterJobTests.Controls(form).Except(before).ToList();
        Assert.Contains(ResourceStrings2.SelectionTitle(), page.Select(c => c.Text));
        Assert.True(page.OfType<ImageButton>().Single(b => b.Heading() == ResourceStrings2.mel()).Enabled);
    });
}
