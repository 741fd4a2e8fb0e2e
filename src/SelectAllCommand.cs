/*
 * A command with Ctrl+A as its hot key whose change handler branches on the active tool. When an
 * ObjectMarkPage tool is active, it locks every support point of the selected objects and
 * publishes a RefreshEvent only if at least one was locked. Both branches clear the log's modified
 * flag first and publish the same OptionFlags message last.
 */
using System;
using System.Linq;
using FCore.fservices.KeyService;

[ToolbarHint("Select all", CommandCategory.Edit, "Select all parts on the build platform.", 0)]
internal sealed class SelectAllCommand : ElementBase2
{
    public SelectAllCommand() : base(EncodedStringTable.LookupString(-2032532072))
    {
        // The category and the description are set from the same table entry.
        SetCategory(EncodedStringTable.LookupString(-2032481121));
        SetDescription(EncodedStringTable.LookupString(-2032481121));
        SetHotKey(FKey.A | FKey.Control);
        SetEnabled(true);
        SetElementType(typeof(PlatformSupportDefinition));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    /// <summary>
    /// GetTag and GetDescription return the same localized text.
    /// </summary>
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2662();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2662();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        AppHost.log.SetModified(false);
        if (SceneState.IsToolOfType(typeof(ObjectMarkPage)))
        {
            // num counts the locked points so that the refresh fires only when there was work.
            // Selected objects whose SupportChildren is null are skipped.
            var num = 0;
            foreach (var fstlObject in SceneState.GetSelectedObjects())
            {
                if (fstlObject.SupportChildren != null)
                {
                    foreach (var supportPointsTree in fstlObject.SupportChildren.GetSupportPoints())
                    {
                        supportPointsTree.SetLocked(true);
                        num++;
                    }
                }
            }

            if (num > 0)
                MessageBus.GetInstance().Publish<RefreshEvent>(new RefreshEvent());
        }
        else
        {
            // Otherwise it selects printable objects on the default layer, all printable linked
            // copies and the window's shown parts, then sets a sticky change message.
            foreach (var stl in SceneState.stlObjects.Where(x => x.Printable).Where(x => x.GetAlignment() == DisplayLayer.Default))
            {
                stl.OnSelected(0U);
            }

            foreach (var keyObjLinked in SceneState.linkedCopies.Where(x => x.Printable))
            {
                keyObjLinked.OnSelected(0U);
            }

            foreach (var model in AppSettings.GetActiveModels())
            {
                model.Select(0U);
            }

            MessageBus.GetInstance().SetSticky<ChangedMessage2>(new ChangedMessage2());
        }

        // This is published on both branches, after the work specific to each branch.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
    }
}
