/*
 * Settings panel that binds an IEventSource to the current support object, or else to a ready
 * scene job, and publishes a ChangedMessage when that source changes. The constructor loads
 * settings, subscribes OnChanged to ChangedEventArgs under the instance id, then calls
 * UpdateFromSettings. That call uses source, so BuildControls must have created it beforehand.
 * OnLoaded hooks OnSourceChanged onto the source.
 */
using System;
using System.Linq;

internal sealed class SelectedItemPanel : SettingsPanelBase
{
    private IEventSource source;

    public SelectedItemPanel(ISceneNode a) : base(a, CommandRegistry.SelectedItemSettings)
    {
        LoadSettings();

        EventBus.Instance().Subscribe<ChangedEventArgs>(OnChanged, GetInstanceId());

        UpdateFromSettings();
    }

    protected override void BuildControls()
    {
        source = AppHost.Controls.CreateSource();

        BuildSimpleLayout();

        BindingManager.AddChildren(new IPropertyBag[] { source, ContentBag });
    }

    protected override void OnLoaded()
    {
        source.AddChangedHandler(new EventHandler(OnSourceChanged));
    }

    private void OnSourceChanged(object a, EventArgs d)
    {
        // UpdateFromSettings raises IsUpdating around Attach, so changes fired by its own
        // rebinding are not published as a ChangedMessage.
        if (IsUpdating)
        {
            return;
        }
        
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, true, false, false, false, true));
    }

    private void OnChanged(ChangedEventArgs a)
    {
        UpdateFromSettings();
    }

    protected override void UpdateFromSettings()
    {
        IsUpdating = true;
        // Only the first loaded support object is bound; with none, the first ready job of the
        // scene's job list (the one ImportSliceJob opens into). With neither, the source keeps its
        // previous attachment.
        object meas = (object)AppSettings.SupportObjects.FirstOrDefault(a => a.IsLoadedFlag()) ?? SceneState.extraObjects.FirstOrDefault(a => a.IsReady());
        if (meas != null)
        {
            source.Attach(meas);
        }
        IsUpdating = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Changes on the secondary channel get no handling in this panel.
    /// </summary>
    protected override void OnSecondaryChanged(object a, EventArgs d)
    {

    }
}
