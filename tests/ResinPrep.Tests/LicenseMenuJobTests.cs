using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The Help toolbar's licence removal (LicenseActivationCommand, LicenseActivationCommand) as the window runs it: it asks through the error
/// logger and hands the removal to the licence controller (as its twin ActivateLicenseCommand). And a right click on a part in
/// the shown window's view (the AppHost layer's view lies on top: Container's release, SelectionController) opens the part's
/// context menu the tool host built on the window (MainForm.SelectItems).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LicenseMenuJobTests
{
    // The user at the window's message boxes: answers the question with Answer, and the error logger keeps what was shown.
    private sealed class User : ErrorLogger
    {
        public bool Answer;

        protected override void Present(string text, string caption, MessageBoxIcon icon) { }

        protected override bool? Ask(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Answer;
    }

    [Fact]
    public void TheHelpToolbarsLicenceRemovalAsksFirstAndShowsTheControllersAnswerWithNoLicenceHeld() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // With windows (the shown window runs in console mode; WithShownWindow puts it and the error logger back).
        AppStartup.consoleMode = false;
        var user = new User();
        AppStartup.SetErrorLogger(user);
        // Declined: nothing is removed, nothing else is shown.
        ToolbarClickJobTests1.Click<LicenseActivationCommand>();
        // Confirmed: the controller the start made behind the key check holds no licence, so LicenseManager.ReturnLicense
        // answers with its no-licence text before any server request; it is shown as an error and the program stays open.
        user.Answer = true;
        ToolbarClickJobTests1.Click<LicenseActivationCommand>();
        string question = "question: " + ResourceStrings2.GetCurrentCategory() + ": " + ResourceStrings2.GetMainKey();
        Assert.Equal(new[]
        {
            question + " -> False",
            question + " -> True",
            "error: " + ResourceStrings2.ErrorTitle() + ": " + EncodedStringTable.LookupString(-2032576644),
        }, user.GetEntries());
        Assert.False(AppStartup.GetAppController().HasLicense());
        Assert.False(AppHost.IsClosing);
    });

    [Fact]
    public void InTheConsoleTheLicenceRemovalGoesOnOnlyForTheTypedConfirmation() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The console's command line (CommandLineQueue, the registry's runner) runs the command by its id; the answer is read from standard input
        // (WithShownWindow puts the mode back).
        AppStartup.consoleMode = true;
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        Console.SetOut(new StringWriter());
        int before = AppHost.ConsoleLines.Count;
        try
        {
            Console.SetIn(new StringReader("no\n"));
            CommandLineQueue.ParseLine(CommandRegistry.HelpCommand4.Name());
            Console.SetIn(new StringReader(ResourceStrings.GetString(1582373883) + "\n"));
            CommandLineQueue.ParseLine(CommandRegistry.HelpCommand4.Name());
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        string ran = ResourceStrings.GetString(1582528069) + CommandRegistry.HelpCommand4.Name() + ResourceStrings.GetString(1582527902), prompt = ResourceStrings.GetString(1582373682), result = ResourceStrings.GetString(1582528115);
        // Confirmed: the controller's no-licence answer (LicenseManager.ReturnLicense) is written and the command ends in Error.
        Assert.Equal(new[] { ran, prompt, result + CommandResult.Cancelled, ran, prompt, EncodedStringTable.LookupString(-2032576644), result + CommandResult.Error },
            AppHost.ConsoleLines.Skip(before));
        Assert.False(AppHost.IsClosing);
    });

    [Fact]
    public void ARightClickOnAPartInTheShownWindowOpensThePartsContextMenu() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        var form = (Form)(object)AppStartup.GetMainWindow().GetForm();
        var menu = (ContextMenuStrip)typeof(MainForm).GetField("panelmenuStrip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        try
        {
            RenderMeshJobTests.Frame(view);
            // The control a click in the middle of the window's view lands on.
            Control surface = ((Control)AppStartup.GetMainWindow().GetForm().History()).Parent;
            int x = surface.Width / 2, y = surface.Height / 2;
            surface = surface.GetChildAtPoint(new System.Drawing.Point(x, y));
            // The pick pass draws through shader programs whose sources the string stand-in hides: the id of one of the cube's
            // faces is put in the view's pick buffer where the pass leaves it.
            object picker = view.GetSelection();
            int width = (int)picker.GetType().GetField("_width", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker);
            ((uint[])picker.GetType().GetField("__fpixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker))[(view.ViewHeight() - y) * width + x] = cube.GetMeshList().First().GetBaseIndexValue() + 2;
            foreach (string what in new[] { "MouseDown", "MouseUp" })
                typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(surface, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, y, 0) });

            Assert.True(cube.IsMarked());
            Assert.True(menu.Visible);
            // The model menu (ToolHostController.ApplyInitialSelection): copy, paste, paste linked copies ... delete, each item
            // its command's text and id.
            var commands = menu.Items.Cast<ToolStripItem>().Select(i => CommandRegistry.FindCommandById((string)i.Tag)).ToList();
            Assert.Equal(14, commands.Count);
            Assert.Equal(new CommandBase[] { CommandRegistry.SelectedCommand1, CommandRegistry.SelectedCommand2, CommandRegistry.SelectedCommand3 }, commands.Take(3));
            Assert.Same(CommandRegistry.CommonCommand, commands.Last());
            Assert.Equal(commands.Select(c => c.Code()), menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
        }
        finally
        {
            menu.Close();
            AppSettings.SetPrintProfile(profile);
            AppSettings.LoadedModels.Remove(cube);
        }
    });
}
