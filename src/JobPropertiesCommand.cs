/*
 * Defines a job-category command whose change handler opens a selected-item panel on a named scene
 * node and then posts a change event.
 */
using System;

/// <summary>
/// Command to show the detailed information about a job.
/// </summary>
[ImageAttribute(
    "Show job properties",
    SettingsPage.Job,
    "This command allows you to inspect the information contained in a print job. \r\n" +
    "When it's a single file print file this is mostly the values contained in the header. \r\n" +
    "Depending on the file format it allows you to change the values and save the file as a new file.",
    0)]
internal sealed class JobPropertiesCommand : CommandBase
{
    /// <summary>
    /// Label and tooltip use the same resource string, and the item type ties the command to
    /// ConcentricRingsLayer.
    /// </summary>
    public JobPropertiesCommand() : base(ResourceStrings.GetString(1582375791))
    {
        SetLabel(ResourceStrings.GetString(1582442672));
        SetTooltip(ResourceStrings.GetString(1582442672));
        SetItemType(typeof(ConcentricRingsLayer));
        SetCategory(ResourceStrings2.GetJobsGroup());
    }

    public override string Code() => ResourceStrings2.GetJobCategory();

    public override string Description() => ResourceStrings2.GetJobCategory();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // A panel is added only when the panel host can take another SelectedItemPanel; its node
        // is fetched or created under the scene root.
        if (AppHost.GetPanelHost().CanAdd<SelectedItemPanel>())
        {
            ISceneNode node = AppHost.SceneRoot
                .GetOrCreateChild(ResourceStrings.GetString(1582532507), true);

            var info = new SelectedItemPanel(node);
            AddEntry(info, node);
        }

        // The change event is registered whether or not a panel was added.
        EventBus.Instance().Register<ChangedEventArgs>(new ChangedEventArgs());
    }
}
