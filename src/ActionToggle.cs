/// <summary>
/// Screen that runs the base exit and then invokes the action given at construction, if that action
/// is not null.
/// </summary>
internal sealed class ActionToggle : ScreenBase
{
    public ActionToggle(string a, System.Action d) : base(a, true, true, true)
    {
        base.SetExitAction(d);
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit(bool a)
    {
        base.Exit(a);

        base.GetExitAction()?.Invoke();
    }
}
