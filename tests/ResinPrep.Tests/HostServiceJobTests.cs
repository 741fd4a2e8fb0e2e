using System.Linq;
using Xunit;

/// <summary>Jobs that reach the main window through AppHost.Instance() (the window DocumentManager registers under that name).</summary>
[Collection(nameof(PrinterJobTests))]
public class HostServiceJobTests
{
    [Fact]
    public void ClosingTheWindowWithSomethingToUndoAsksAndADismissedQuestionKeepsTheProgram() => WindowJobTests.WithMainWindow(window =>
    {
        var (exit, console, input) = (CommandRegistry.FileCommand11, AppStartup.consoleMode, Console.In);
        CommandRegistry.FileCommand11 = new ExitCommand();
        AppStartup.consoleMode = true;
        Console.SetIn(new System.IO.StringReader("c\n"));
        try
        {
            SceneJobTests.AppHostLayer(() =>
            {
                var step = new SupportBatch(); // something to undo
                step.Add(new SupportBatch());
                AppSettings.UndoStack.Push(step, false);
                // The window's closing (MainForm's FormClosing -> ExitCommand.SaveAndExit) asks yes/no/cancel; a cancel holds the close
                // back and lets the next close ask again.
                var closing = new System.Windows.Forms.FormClosingEventArgs(System.Windows.Forms.CloseReason.UserClosing, false);
                typeof(System.Windows.Forms.Form).GetMethod("OnFormClosing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window.GetForm(), new object[] { closing });
                Assert.True(closing.Cancel);
                Assert.False(CommandRegistry.FileCommand11.SaveStarted || CommandRegistry.FileCommand11.SaveConfirmed);
                Assert.EndsWith(ResourceStrings2.ExitQuestion() + " -> cancel", AppStartup.GetErrorLogger().GetEntries().Last());
            });
        }
        finally
        {
            (CommandRegistry.FileCommand11, AppStartup.consoleMode) = (exit, console);
            Console.SetIn(input);
        }
    });
}
