using System.Windows.Forms;

/// <summary>
/// The program's error and message service (AppStartup.GetErrorLogger, AppHost.GetLogger): shows
/// messages and questions to the user and keeps a log of what was shown. How a message reaches the
/// user (message box, console) is up to the subclass; DefaultErrorLogger is the one the start chain makes.
/// </summary>
internal abstract partial class ErrorLogger : ILogger
{
    private readonly List<string> entries = new List<string>();

    /// <summary>Everything shown or logged so far, one line per entry ("kind: caption: text").</summary>
    public IReadOnlyList<string> GetEntries()
    {
        lock (entries)
            return entries.ToArray();
    }

    public event Action<string> EntryAdded;

    protected void Record(string kind, string caption, string text)
    {
        string line = kind + ": " + (string.IsNullOrEmpty(caption) ? string.Empty : caption + ": ") + text;
        lock (entries)
            entries.Add(line);
        EntryAdded?.Invoke(line);
    }

    /// <summary>Shows a message with one OK button.</summary>
    protected abstract void Present(string text, string caption, MessageBoxIcon icon);

    /// <summary>Asks a question; null means cancelled (only with YesNoCancel).</summary>
    protected abstract bool? Ask(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

    private void Show(string kind, string text, string caption, MessageBoxIcon icon)
    {
        Record(kind, caption, text);
        Present(text ?? string.Empty, caption ?? string.Empty, icon);
    }

    private bool? Question(string text, string caption, MessageBoxButtons buttons)
    {
        bool? answer = Ask(text ?? string.Empty, caption ?? string.Empty, buttons, MessageBoxIcon.Question);
        Record("question", caption, text + " -> " + (answer.HasValue ? answer.Value.ToString() : "cancel"));
        return answer;
    }

    // ---- messages -----------------------------------------------------------------------------

    public void ShowError(string text) => Show("error", text, ResourceStrings2.ErrorTitle(), MessageBoxIcon.Error);

    public void ShowError(string text, string caption) => Show("error", text, caption, MessageBoxIcon.Error);

    public void ShowWarning(string text) => Show("warning", text, string.Empty, MessageBoxIcon.Warning);

    public void ShowWarning(string text, string caption) => Show("warning", text, caption, MessageBoxIcon.Warning);

    public void ShowInfo(string text) => Show("info", text, string.Empty, MessageBoxIcon.Information);

    public void ShowInfo(string text, string caption) => Show("info", text, caption, MessageBoxIcon.Information);

    public void ShowMessage(string text) => Show("info", text, string.Empty, MessageBoxIcon.None);

    public void ShowMessage(string text, string caption) => Show("info", text, caption, MessageBoxIcon.None);

    public void Show(string text) => ShowMessage(text);

    public void SetMessage(string text) => ShowMessage(text);

    /// <summary>Shows a long text (tables of values); copyable when selectable is set.</summary>
    public void ShowText(string text, bool selectable) => Show("text", text, string.Empty, MessageBoxIcon.None);

    /// <summary>A job's end logs its error text (a slice's, a support generation's: empty when it went well): only an error is shown.</summary>
    public void LogError(string text) { if (!string.IsNullOrEmpty(text)) ShowError(text); }

    public void LogWarning(string text) => ShowWarning(text);

    public void LogInfo(string text) => ShowInfo(text);

    public void Warn(string text) => ShowWarning(text);

    public void AddMessage(string text) => ShowMessage(text);

    /// <summary>Shows an error about an exception, with the object (file, folder) it concerned.</summary>
    public void ExceptionMessage(Exception exception, string text, string subject)
    {
        Show("error", text + (string.IsNullOrEmpty(subject) ? string.Empty : Environment.NewLine + subject) + Environment.NewLine + exception?.Message, ResourceStrings2.ErrorTitle(), MessageBoxIcon.Error);
    }

    public void LogException(Exception exception, string caption, string text)
    {
        Show("exception", (string.IsNullOrEmpty(text) ? string.Empty : text + Environment.NewLine) + exception, caption, MessageBoxIcon.Error);
    }

    /// <summary>LogException under the name the Axtra SDK helper (SdkHost) reports its failures by.</summary>
    public void HandleException(Exception exception, string caption, string text) => LogException(exception, caption, text);

    public void __n05bf27b6f58461e8ff7dc360(string text) => ShowError(text);

    public void __n91dda341045a0987de75cd8d(string text) => ShowInfo(text);

    public void __n91dda341045a0987de75cd8d(string text, string caption) => ShowInfo(text, caption);

    public void __nb5fc47af6a99f9a83b0de95c(string text) => ShowInfo(text);

    /// <summary>Message with a caption and a kind of buttons (only the icon differs here).</summary>
    public void ShowMessageOfKind(string text, string caption, object buttons)
    {
        string kind = buttons?.ToString() ?? string.Empty;
        MessageBoxIcon icon = kind.Contains("Error") ? MessageBoxIcon.Error : kind.Contains("Warning") ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
        Show(kind.ToLowerInvariant(), text, caption, icon);
    }

    // ---- questions ----------------------------------------------------------------------------

    public bool Confirm(string text, string caption) => Question(text, caption, MessageBoxButtons.OKCancel) == true;

    public bool AskYesNo(string text, string caption) => Question(text, caption, MessageBoxButtons.YesNo) == true;

    public bool AskQuestion(string text, string caption) => AskYesNo(text, caption);

    public bool AskUserAQuestion(string text, string caption) => AskYesNo(text, caption);

    public bool DialogResultQuestion(string text, string caption) => AskYesNo(text, caption);

    public bool ShowQuestion(string text, string caption) => AskYesNo(text, caption);

    /// <summary>Yes (true), no (false) or cancel (null).</summary>
    public bool? AskYesNoCancel(string text, string caption) => Question(text, caption, MessageBoxButtons.YesNoCancel);

    public bool? __n8d05bf96465b23e77b15ecd4(string text, string caption) => AskYesNoCancel(text, caption);

    /// <summary>The confirm the AppHost layer asks before it clears supports (as its scene twins ask with Confirm).</summary>
    public bool __nf5859e0acd80433d6a308163(string text, string caption) => Confirm(text, caption);

    /// <summary>The yes/no question with a kind (ILogger.TryLog's form), as the file workflow asks it.</summary>
    public bool __nf5859e0acd80433d6a308163(string text, string caption, ItemKind kind) => AskYesNo(text, caption);

    // ---- ILogger ------------------------------------------------------------------------------

    void ILogger.Log(string message, string caption) => ShowMessage(message, caption);

    void ILogger.Log(string message) => ShowMessage(message);

    void ILogger.Log(string message, string caption, ItemKind kind) => ShowMessage(message, caption);

    void ILogger.Log(string message, bool flag) => ShowMessage(message);

    bool ILogger.TryLog(string message, string caption) => AskYesNo(message, caption);

    bool ILogger.TryLog(string message, string caption, ItemKind kind) => AskYesNo(message, caption);

    bool? ILogger.Confirm(string message, string caption) => AskYesNoCancel(message, caption);

    void ILogger.Warn(string message) => ShowWarning(message);

    void ILogger.Warn(string message, string caption) => ShowWarning(message, caption);

    void ILogger.Trace(string message) => Record("trace", string.Empty, message);

    /// <summary>A job's end notifies its first item to select (an import's end: none): only a message is shown.</summary>
    void ILogger.Notify(string message) { if (!string.IsNullOrEmpty(message)) ShowInfo(message); }

    void ILogger.LogException(Exception exception, string message, string caption) => LogException(exception, message, caption);

    void ILogger.LogWithFlag(string message, bool flag) => ShowMessage(message);
}
