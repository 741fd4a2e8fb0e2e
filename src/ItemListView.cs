using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemListView : SettingsPanelBase
{
    private IEventSource eventSource;

    public ItemListView(ISceneNode node)
        : base(node, (CommandBase) CommandRegistry.SliceProperties)
    {
        // Settings are loaded before the change subscription and the first refresh, so both see
        // them.
        LoadSettings();
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnChanged, GetInstanceId());
        RefreshPanel();
    }

    protected override void BuildControls()
    {
        // Created here so it exists before the layout is built and before it is added to RootNode
        // together with ControlRow.
        eventSource = AppHost.ControlToolkit.CreateBlankItem();
        BuildSimpleLayout();
        RootNode.AddChildren(new IPropertyBag[2]
        {
            eventSource,
            ControlRow
        });
    }

    private void OnChanged(ChangedEventArgs args)
    {
        RefreshPanel();
    }

    protected override void RefreshPanel()
    {
        // IsFillingControls is raised only while the attach runs. If no support object is loaded, the first
        // ready job of the scene's job list (the one ImportSliceJob opens into) is shown; with
        // neither, nothing is attached.
        IsFillingControls = true;
        List<DataOptions> options = AppSettings.SupportObjects;
        DataOptions option = options.FirstOrDefault(item => item.IsLoadedFlag());
        if (option != null)
        {
            eventSource.Attach(option.GetSliceMetrics());
        }
        else if (SceneState.extraObjects.FirstOrDefault(job => job.IsReady()) is PrintJob job)
        {
            eventSource.Attach(job.GetJobDescriptor());
        }

        IsFillingControls = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Secondary changes are ignored.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }
}
