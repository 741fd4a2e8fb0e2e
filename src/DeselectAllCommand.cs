/*
 * Clears the scene's selection state as an Edit toolbar command whose change event forwards to
 * AppHost.log.DeselectAll(true). DeselectAll works in one of two modes: while the ObjectMarkPage
 * tool is active it only unlocks the mark items of every object group, and otherwise it finishes
 * every group and its children, the extra print jobs and the linked copies, deactivates the main
 * window's note pins and empties the object selection. Both modes reset the paste counter first,
 * and pNotify adds a final OptionFlags broadcast.
 */
using System;

[ToolbarHint("Deselect all", CommandCategory.Edit, "Deselect all selected objects.", 0)]
internal sealed class DeselectAllCommand : ElementBase2
{
    // The name the scene layer's callers use (AppHost.log.wxd).
    public void wxd(bool notify) => DeselectAll(notify);

    public DeselectAllCommand() : base(EncodedStringTable.LookupString(-2032531993))
    {
        SetCategory(EncodedStringTable.LookupString(-2032496523));
        SetDescription(EncodedStringTable.LookupString(-2032496523));
        // The four key flags are combined with bitwise OR into one shortcut value.
        SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        SetAvailable(true);
        SetModified(true);
        SetElementType(typeof(DrawingScene));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032496523();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032496523();
    }

    protected override void OnChanged(EventArgs pEventArgs)
    {
        base.OnChanged(pEventArgs);
        AppHost.log.DeselectAll(true);
    }

    public void DeselectAll(bool pNotify)
    {
        // This counter is reset on every call, whichever branch runs below.
        PasteCommand.PasteCount = 0;

        if (SceneState.IsToolOfType(typeof(ObjectMarkPage)))
        {
            var unlocked = 0;
            foreach (FCore.objects.ObjectGroup group in SceneState.stlObjects)
            {
                if (group.Marks == null)
                {
                    continue;
                }

                foreach (ModelItem item in group.Marks.GetItems())
                {
                    item.SetLocked(false);
                    unlocked++;
                }
            }

            // RefreshEvent goes out only when at least one mark item was unlocked; groups with
            // null Marks add nothing to the count.
            if (unlocked > 0)
            {
                MessageBus.GetInstance().Publish(new RefreshEvent());
            }
        }
        else
        {
            foreach (FCore.objects.ObjectGroup group in SceneState.stlObjects)
            {
                // Each group is finished before its children, and all of them get the argument 0u.
                group.Finish(0u);
                foreach (AttachedObjectGroup child in group.GetChildren())
                {
                    child.Finish(0u);
                }
            }

            foreach (PrintJob job in SceneState.extraObjects)
            {
                job.Finish();
            }

            foreach (FCore.fobject.FLinkedCopy copy in SceneState.linkedCopies)
            {
                copy.Finish(0u);
            }

            // The main window can be null here, and then the note pins are left unchanged.
            if (AppStartup.GetMainWindow() != null)
            {
                foreach (NotePin item in AppStartup.GetMainWindow().SceneView.pickableItems)
                {
                    item.SetActive(false);
                }
            }

            SceneState.objectSelection.Clear();
            // ChangedMessage2 is set as sticky only in this branch, after the selection has been
            // emptied.
            MessageBus.GetInstance().SetSticky(new ChangedMessage2());
        }

        if (pNotify)
        {
            MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
        }
    }
}
