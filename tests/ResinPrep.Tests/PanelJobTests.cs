using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The panels' OK and Cancel (PanelBase pairs each panel's two window handlers with Completed and Closed).
[Collection(nameof(PrinterJobTests))]
public class PanelJobTests
{
    // The panel runs in its window with fresh settings saved under a temporary data folder; OK or Cancel closes it.
    private static FCore.code.PelleRia Run(System.Action open, bool ok, System.Action<Form> choose = null)
    {
        var settings = new FCore.code.PelleRia();
        var before = SceneState.GetSettings();
        string home = Path.Combine(Path.GetTempPath(), "resinprep-data-" + System.Guid.NewGuid().ToString("N"));
        string xdg = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        SceneState.SetSettings(settings);
        try
        {
            Assert.Equal(1, PrinterJobTests.Modal(open, (tick, buttons, form) =>
            {
                choose?.Invoke(form);
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == (ok ? DialogResult.OK : DialogResult.Cancel)));
                return false;
            }));
            // Saved settings are written to the data folder; Cancel writes none.
            Assert.Equal(ok, Directory.GetFiles(AppStartup.GetDataFolder(), "*.dat").Any());
            return settings;
        }
        finally
        {
            SceneState.SetSettings(before);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
            // The data folder's separator is a hidden string: its root sits beside home.
            foreach (string folder in new[] { home, home + FileSystemHelper.GetSeparator() }.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LicenceFormRecordsTheAcceptanceOnOkOnly(bool ok)
    {
        bool console = AppStartup.consoleMode;
        AppStartup.consoleMode = false; // Cancel (decline) ends the program: in console mode at once.
        try
        {
            var settings = Run(() => new EulaForm(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032662639), true), false).ShowDialog(), ok);
            Assert.Equal(ok, settings.AcceptedEULA);
        }
        finally
        {
            AppStartup.consoleMode = console;
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LanguagePageSavesTheChosenLanguageOnOkAndLeavesTheSettingsOnCancel(bool ok)
    {
        // The program's cultures (SceneState.InitCultures names them through the hidden strings): English and French.
        var cultures = SceneState.cultures;
        SceneState.cultures = new[] { "en-GB", "fr-FR" }.Select(n => new CultureInfo(n)).ToList();
        try
        {
            var settings = Run(() => new LanguageSettingsPage(AppStartup.dialogFactory.CreateDirectoryStore("UI_MSG_SELECT_UISURFACELANGUAGE", true)).ShowWindow(), ok, form =>
            {
                var combos = PrinterJobTests.Controls(form).OfType<ComboBox>().ToList();
                combos[0].SelectedIndex = 1; // French
                combos[1].SelectedIndex = 1; // the fixed entry: no preset imported (index 0, the prompt, is refused)
            });
            Assert.Equal(ok ? FCore.pelleria.FCulture.fr_FR : FCore.pelleria.FCulture.en_GB, settings.fculture);
            Assert.Equal(ok, settings.ShownLanguageSelectionFirstTime);
        }
        finally
        {
            SceneState.cultures = cultures;
        }
    }
}
