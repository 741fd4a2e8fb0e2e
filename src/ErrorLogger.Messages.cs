using System.Windows.Forms;

/// <summary>Message and question forms the settings pages call.</summary>
internal abstract partial class ErrorLogger
{
    /// <summary>Shows the text as an error when isError is set, else as a plain message.</summary>
    public void ShowMessage(string text, bool isError)
    {
        if (isError)
            ShowError(text);
        else
            ShowMessage(text);
    }

    public void ShowResult(string text, bool isError) => ShowMessage(text, isError);

    /// <summary>Shows a message whose kind (error, warning, information) the buttons value gives.</summary>
    public void ShowMessage(string text, string caption, MessageButtons kind)
    {
        switch (kind)
        {
            case MessageButtons.Error:
                ShowError(text, caption);
                break;
            case MessageButtons.Warning:
                ShowWarning(text, caption);
                break;
            case MessageButtons.Info:
            case MessageButtons.Success:
                ShowInfo(text, caption);
                break;
            default:
                ShowMessage(text, caption);
                break;
        }
    }

    /// <summary>Asks with the given buttons; true when the user answered OK or Yes.</summary>
    public bool Confirm(string text, string caption, MessageButtons buttons) => Question(text, caption, ToBoxButtons(buttons)) == true;

    public bool AskYesNo(string text, string caption, MessageButtons buttons) => Question(text, caption, ToBoxButtons(buttons)) == true;

    public bool Confirm(string text, string caption, ItemKind kind) => AskYesNo(text, caption);

    private static MessageBoxButtons ToBoxButtons(MessageButtons buttons)
    {
        switch (buttons)
        {
            case MessageButtons.YesNo:
                return MessageBoxButtons.YesNo;
            case MessageButtons.Ok:
            case MessageButtons.Info:
            case MessageButtons.Success:
            case MessageButtons.Warning:
            case MessageButtons.Error:
                return MessageBoxButtons.OK;
            default:
                return MessageBoxButtons.OKCancel;
        }
    }
}
