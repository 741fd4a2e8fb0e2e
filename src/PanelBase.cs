using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Base of the panels shown in a dialog window (IPrintMachine). The constructor names the window
/// and wires its two events to the panel's two (object, EventArgs) overrides: Completed (the window
/// was accepted) to the OK one, Closed to the other. The panels name that pair in their own way
/// (OnShown/OnHidden, OnAccepted/OnCancelled, OnEnter/OnLeave...), so each name is declared here as
/// a virtual no-op and the pair a panel overrides is found once per panel type: the one named first
/// in okHandlerNames is the OK one, else the one declared first.
/// BuildButtons builds the button row (Cancel, caption StatusHint, OK) kept in buttonRow; panels add it to the window
/// after their own content.
/// </summary>
internal abstract class PanelBase : IDisposable
{
    private static readonly Dictionary<Type, MethodInfo[]> handlerPairs = new Dictionary<Type, MethodInfo[]>();

    // The names whose handler saves, applies or accepts where its partner does nothing or cancels (the
    // licence panel's OnDialogClosed records the acceptance, its partner ends the program), by precedence; unlisted names (-1) sort last.
    private static readonly string[] okHandlerNames = { "OnSave", "OnSaved", "OnSaveSelection", "SaveToExportFile", "OnApplying", "ApplyChanges", "ApplyToolbars", "OnAccepted", "OnAfterRefresh", "OnDialogClosed", "OnLoaded", "OnShown" };

    /// <summary>The window the panel is shown in.</summary>
    protected readonly IPrintMachine dialogWindow;

    /// <summary>The OK button (built by BuildButtons).</summary>
    protected Button2 dialogOkButton;

    /// <summary>The Cancel button (built by BuildButtons).</summary>
    protected Button2 dialogCancelButton;

    /// <summary>The button row (built by BuildButtons).</summary>
    protected IPersistable buttonRow;

    /// <summary>The caption between the buttons of the row (built by BuildButtons).</summary>
    protected INamedColorItem StatusHint;
    protected INamedColorItem statusLabel => StatusHint;
    protected Button2 primaryButton => dialogOkButton;
    protected Button2 startButton => dialogOkButton;
    protected INamedColorItem StatusLabel => StatusHint;
    protected INamedColorItem lblStatus => StatusHint;
    protected INamedColorItem StatusItem => StatusHint;

    private string title;
    private bool disposed;

    /// <summary>For panels that take no window: they get a new window of their own.</summary>
    protected PanelBase()
        : this(AppStartup.dialogFactory.CreateDirectoryStore(string.Empty, true), string.Empty)
    {
    }

    protected PanelBase(IPrintMachine window, string title, bool enabled = true, bool selected = true, bool locked = false)
    {
        this.title = title ?? string.Empty;
        window.SetName(this.title);
        window.SetEnabled(enabled);
        window.SetSelected(selected);
        window.SetLocked(locked);
        window.SetActive(true);
        dialogWindow = window;
        window.AddCompletedHandler(OnWindowCompleted);
        window.AddClosedHandler(OnWindowClosed);
    }

    /// <summary>The window the panel is shown in (the name newer panels use for dialogWindow).</summary>
    protected IPrintMachine LanguageControl => dialogWindow;

    /// <summary>The window (the name some panels use for dialogWindow).</summary>
    protected IPrintMachine ContentView => dialogWindow;

    /// <summary>The button row (the name newer panels use for buttonRow).</summary>
    protected IPersistable PreviewControl => buttonRow;

    /// <summary>The OK button (the names newer panels use for dialogOkButton).</summary>
    protected Button2 InstallControl => dialogOkButton;

    protected Button2 ActionButton => dialogOkButton;

    protected Button2 StartButton => dialogOkButton;

    /// <summary>The Cancel button (the names newer panels use for dialogCancelButton).</summary>
    protected Button2 ProgressControl => dialogCancelButton;

    protected Button2 CancelButton => dialogCancelButton;

    public string GetTitle() => title;

    public void SetTitle(string value)
    {
        title = value ?? string.Empty;
        dialogWindow.SetName(title);
    }

    /// <summary>
    /// Builds the OK and Cancel buttons; with withLayout also the row holding Cancel, the caption
    /// and OK, in that order (columns 30/40/30).
    /// </summary>
    protected void BuildButtons(bool withLayout)
    {
        dialogOkButton = AppStartup.notifier.CreateButton(null, "OK", null);
        dialogOkButton.ApplyOkResult(dialogWindow);
        dialogCancelButton = AppStartup.notifier.CreateButton(null, "Cancel", null);
        dialogCancelButton.ApplyCancelResult(dialogWindow);
        StatusHint = AppStartup.notifier.CreateLabel(string.Empty);
        if (withLayout)
        {
            IFrameSettings row = AppStartup.notifier.CreateRuleSet(null);
            row.SetValues(new float[] { 30f, 40f, 30f });
            row.ApplyValues(new object[] { dialogCancelButton, StatusHint, dialogOkButton });
            buttonRow = row;
        }
    }

    /// <summary>Shows the window with the panel and waits until it is closed.</summary>
    public virtual void ShowDialog()
    {
        dialogWindow.Show();
    }

    /// <summary>Shows the panel's window (callers make a panel and show it at once with this).</summary>
    public virtual void ShowWindow()
    {
        ShowDialog();
    }

    /// <summary>Closes the panel's window.</summary>
    public virtual void Close()
    {
        dialogWindow.Remove();
    }

    /// <summary>Shows the window, as Show does (the splash screen, settings dialog and mask previews are shown by their callers with this).</summary>
    public virtual void Refresh()
    {
        ShowDialog();
    }

    /// <summary>Shows the window (the machine list's callers show it with this; it then makes sure a machine is left).</summary>
    public virtual void EnsureDefaultMachine()
    {
        ShowDialog();
    }

    /// <summary>The second step of a two-step panel; nothing by default.</summary>
    public virtual void RunSecondStep()
    {
    }

    public virtual void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        dialogWindow.RemoveCompletedHandler(OnWindowCompleted);
        dialogWindow.RemoveClosedHandler(OnWindowClosed);
    }

    private void OnWindowCompleted(object sender, EventArgs e)
    {
        RaiseHandler(0, sender, e);
    }

    private void OnWindowClosed(object sender, EventArgs e)
    {
        RaiseHandler(1, sender, e);
    }

    private void RaiseHandler(int index, object sender, EventArgs e)
    {
        MethodInfo[] pair = GetHandlerPair(GetType());
        if (index < pair.Length)
        {
            pair[index].Invoke(this, new object[] { sender, e });
        }
    }

    /// <summary>
    /// The (object, EventArgs) handlers of this class that the panel type overrides, the OK one first.
    /// </summary>
    private static MethodInfo[] GetHandlerPair(Type type)
    {
        lock (handlerPairs)
        {
            if (!handlerPairs.TryGetValue(type, out MethodInfo[] pair))
            {
                pair = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.DeclaringType != typeof(PanelBase)
                        && m.GetBaseDefinition().DeclaringType == typeof(PanelBase)
                        && IsHandler(m))
                    .OrderBy(m => (uint)Array.IndexOf(okHandlerNames, m.Name))
                    .ThenBy(m => m.MetadataToken)
                    .ToArray();
                handlerPairs[type] = pair;
            }
            return pair;
        }
    }

    private static bool IsHandler(MethodInfo method)
    {
        System.Reflection.ParameterInfo[] parameters = method.GetParameters();
        return parameters.Length == 2 && parameters[0].ParameterType == typeof(object) && parameters[1].ParameterType == typeof(EventArgs);
    }

    // The names the panels give their pair of window handlers.
    protected virtual void OnShown(object sender, EventArgs e) { }
    protected virtual void OnHidden(object sender, EventArgs e) { }
    protected virtual void OnEnter(object sender, EventArgs e) { }
    protected virtual void OnLeave(object sender, EventArgs e) { }
    protected virtual void Leave(object sender, EventArgs e) { }
    protected virtual void OnLoad(object sender, EventArgs e) { }
    protected virtual void OnLoaded(object sender, EventArgs e) { }
    protected virtual void OnUnloaded(object sender, EventArgs e) { }
    protected virtual void OnInitialized(object sender, EventArgs e) { }
    protected virtual void OnClose(object sender, EventArgs e) { }
    protected virtual void OnClosed(object sender, EventArgs e) { }
    protected virtual void OnClosing(object sender, EventArgs e) { }
    protected virtual void OnActivated(object sender, EventArgs e) { }
    protected virtual void OnDeactivated(object sender, EventArgs e) { }
    protected virtual void OnAccepted(object sender, EventArgs e) { }
    protected virtual void OnCancelled(object sender, EventArgs e) { }
    protected virtual void OnAppearing(object sender, EventArgs e) { }
    protected virtual void OnDisappearing(object sender, EventArgs e) { }
    protected virtual void OnDialogShown(object sender, EventArgs e) { }
    protected virtual void OnDialogClosed(object sender, EventArgs e) { }
    protected virtual void OnPanelShown(object sender, EventArgs e) { }
    protected virtual void OnPanelClosed(object sender, EventArgs e) { }
    protected virtual void OnViewShown(object sender, EventArgs e) { }
    protected virtual void OnViewHidden(object sender, EventArgs e) { }
    protected virtual void OnRowShown(object sender, EventArgs e) { }
    protected virtual void OnOptionChanged(object sender, EventArgs e) { }
    protected virtual void OnPageEntered(object sender, EventArgs e) { }
    protected virtual void OnSaveSelection(object sender, EventArgs e) { }
    protected virtual void OnPrimaryAction(object sender, EventArgs e) { }
    protected virtual void OnSecondaryAction(object sender, EventArgs e) { }
    protected virtual void OnBeforeRefresh(object sender, EventArgs e) { }
    protected virtual void OnAfterRefresh(object sender, EventArgs e) { }
    protected virtual void OnClicked(object sender, EventArgs e) { }
    protected virtual void OnReleased(object sender, EventArgs e) { }
    protected virtual void OnSave(object sender, EventArgs e) { }
    protected virtual void OnSaved(object sender, EventArgs e) { }
    protected virtual void OnReset(object sender, EventArgs e) { }
    protected virtual void OnApplying(object sender, EventArgs e) { }
    protected virtual void OnUploadClicked(object sender, EventArgs e) { }
    protected virtual void OnSelectionCleared(object sender, EventArgs e) { }
    protected virtual void OnSeventhEvent(object sender, EventArgs e) { }
    protected virtual void OnEighthEvent(object sender, EventArgs e) { }
    protected virtual void HandleShown(object sender, EventArgs e) { }
    protected virtual void HandleHidden(object sender, EventArgs e) { }
    protected virtual void HandleClosing(object sender, EventArgs e) { }
    protected virtual void HandleCancel(object sender, EventArgs e) { }
    protected virtual void HandleRefresh(object sender, EventArgs e) { }
    protected virtual void ApplySelection(object sender, EventArgs e) { }
    protected virtual void ApplyChanges(object sender, EventArgs e) { }
    protected virtual void ApplyToolbars(object sender, EventArgs e) { }
    protected virtual void SaveToExportFile(object sender, EventArgs e) { }
    protected virtual void onBtnApplySettings(object sender, EventArgs e) { }
    protected virtual void onBtnApplyDefaults(object sender, EventArgs e) { }
    protected virtual void __n4a7158a84dd17306dea31ecc(object sender, EventArgs e) { }
    protected virtual void __n1e7fd2a0602baa6dc410be1c(object sender, EventArgs e) { }
}
