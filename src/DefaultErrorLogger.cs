using System.Windows.Forms;

/// <summary>
/// The error logger the start chain makes (Program.RunApplication: new DefaultErrorLogger()). With windows it
/// shows message boxes; in console mode it writes to the console and answers questions from
/// standard input (y/n/c), taking "no" when there is no input.
/// </summary>
internal sealed class DefaultErrorLogger : ErrorLogger
{
    protected override void Present(string text, string caption, MessageBoxIcon icon)
    {
        if (AppStartup.consoleMode)
        {
            Console.WriteLine(string.IsNullOrEmpty(caption) ? text : caption + ": " + text);
            return;
        }
        MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
    }

    protected override bool? Ask(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        if (AppStartup.consoleMode)
        {
            Console.WriteLine((string.IsNullOrEmpty(caption) ? string.Empty : caption + ": ") + text + (buttons == MessageBoxButtons.YesNoCancel ? " [y/n/c]" : " [y/n]"));
            string answer = AppStartup.ReadConsole()?.Trim().ToLowerInvariant();
            if (answer == "y" || answer == "yes")
                return true;
            if (buttons == MessageBoxButtons.YesNoCancel && (answer == "c" || answer == "cancel"))
                return null;
            return false;
        }
        DialogResult result = MessageBox.Show(text, caption, buttons, icon);
        switch (result)
        {
            case DialogResult.Yes:
            case DialogResult.OK:
                return true;
            case DialogResult.Cancel when buttons == MessageBoxButtons.YesNoCancel:
                return null;
            default:
                return false;
        }
    }
}
