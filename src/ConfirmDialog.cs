/// <summary>
/// A locked, non-persistent wizard dialog whose message carries the step number, or a fixed label
/// when step is 0 or less. While entered it handles LayerInfo messages: each one places a helper
/// tip through the undo history and, on this dialog's own wizard step, runs the enter action and
/// advances. Confirming runs the enter action, advances and closes the wizard.
/// </summary>
internal sealed class ConfirmDialog : ScreenBase
{
    public int stepIndex;

    public ConfirmDialog(string message, System.Action enterAction, System.Action exitAction, bool canCancel = true, int step = 0) :
        base(message + EncodedStringTable.LookupString(-2032509674) + string.Format(LocalizedStrings.LocalizedText2942(), step > 0 ? (object)step : EncodedStringTable.LookupString(-2032505111)), true, canCancel, true)
    {
        SetEnterAction(enterAction);

        SetExitAction(exitAction);

        this.stepIndex = step;

        SetIsLocked(true);

        SetIsPersistent(false);
    }

    public void OnItemSelected(LayerInfo layer)
    {
        Vector33 point = GeometryHelper.IntersectLines(layer.Profile,
            Vector33.UnitZ, Vector33.Zero);

        SceneState.undoHistory.Execute(new ItemSelection(new HelperTip(point, 0.5F)), false);

        // With the default step of 0 the dialog is not tied to a wizard step, so a selection only
        // places the tip.
        if (this.stepIndex > 0)
        {
            if (AppStartup.GetMainWindow().Wizard.Session.GetCurrentStep() == this.stepIndex)
            {
                GetEnterAction()?.Invoke();

                AppStartup.GetMainWindow().Wizard.NextStep();
            }
        }
    }

    public override void RunEnterAction()
    {
        GetEnterAction()?.Invoke();

        AppStartup.GetMainWindow().Wizard.NextStep();

        AppStartup.GetMainWindow().Wizard.Close();
    }

    public override void Enter()
    {
        base.Enter();

        MessageBus.GetInstance().Subscribe<LayerInfo>(this.OnItemSelected, GetId());
    }

    public override void Exit(bool cancelled)
    {
        base.Exit(cancelled);

        GetExitAction()?.Invoke();
    }
}
