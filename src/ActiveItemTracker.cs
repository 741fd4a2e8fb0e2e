/*
 * Shows the job descriptor of the first ready object in SceneState.extraObjects in an item view,
 * refreshing it at construction and on each ChangedMessage2 on the MessageBus.
 */
using System;
using System.Linq;

internal sealed class ActiveItemTracker : PersistentControl
{
    private IEventSource itemView;
    public ActiveItemTracker(IToolItem owner) : base(owner, AppHost.ActiveItemElement)
    {
        InitializeUI();
        // The handler is registered with this instance's id and rebuilds the view for every
        // message, whatever its content.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(message =>
        {
            RefreshView();
        }), GetInstanceId());
        RefreshView();
    }
    protected override void BuildLayout()
    {
        itemView = AppStartup.Controls.CreateItemView();
        BuildShortLayout();
        Owner.AddItems(new IPersistable[] { itemView, tableLayout });
    }
    protected override void RefreshView()
    {
        isCollapsed = true;
        var job = SceneState.extraObjects.FirstOrDefault(dz => dz.IsReady());
        // When no object is ready, the view keeps the data it showed before.
        if (job != null)
        {
            itemView.SetData(job.GetJobDescriptor());
        }
        isCollapsed = false;
    }
    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
    }
}
