/// <summary>
/// A picking mode that places items one after another (tree, internal and lattice supports): the
/// start action runs when the placement is confirmed, the stop action when the mode ends. With a
/// count above 0 the name shows how many items it takes and the pick that reaches it runs the start
/// action; looping keeps the mode after each run.
/// The AppStartup layer's twin of this mode is RepeatPlaceTool.
/// </summary>
internal sealed class BatchSpawner : ModeBase
{
    public int RepeatCount;

    private bool looping;

    public BatchSpawner(string name, Action startAction, Action stopAction, bool enabled = true, int count = 0, bool loop = false)
        : base(name + "  " + (count > 0 ? count.ToString() : "*"), true, enabled, true)
    {
        SetStartAction(startAction);
        SetStopAction(stopAction);
        RepeatCount = count;
        looping = loop;
    }

    public bool IsLooping() => looping;

    public void SetLooping(bool value) => looping = value;

    /// <summary>
    /// Looping, a click on a support is a pick too (the twin's support pick), with the support's mesh.
    /// </summary>
    public override void Subscribe()
    {
        base.Subscribe();
        if (IsLooping())
        {
            EventBus.Instance().Subscribe<PointPickedEvent>(e => Pick(new ItemModel(e.store, e.position, Vector3.Zero2, null, e.options, 0.5f)), GetId());
        }
    }

    public override void OnExecute(DocumentLoadedArgs args)
    {
        Pick(new ItemModel(args.Model, args.PrimarySettings, args.SecondarySettings, null, null, 0.5f));
    }

    /// <summary>
    /// A pick goes through the undo stack (the twin's click step: picks on another part are dropped first); with a count,
    /// the pick that reaches it runs the start action and clears the picks.
    /// </summary>
    private void Pick(ItemModel pick)
    {
        List<ItemModel> picks = PickedSupportPoints.Get();
        if (picks.Count > 0 && picks[0].Owner != pick.Owner)
        {
            AppHost.ajpy().pdd.ClearPickedPoints();
        }
        AppSettings.UndoStack.Execute(new ParameterBinding(pick), false);
        if (RepeatCount > 0 && PickedSupportPoints.Get().Count == RepeatCount)
        {
            GetStartAction()?.Invoke();
            AppHost.ajpy().pdd.ClearPickedPoints();
        }
    }

    public override void Deactivate(bool actionExecuted)
    {
        base.Deactivate(actionExecuted);
        GetStopAction()?.Invoke();
    }
}
