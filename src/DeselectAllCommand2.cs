/*
 * Clears every kind of selection when its shortcut or menu entry fires, by calling ClearSelection
 * on the registry's instance. If the support refresh tool is active, ClearSelection only unlocks
 * the overlay elements of the loaded models. Otherwise it deselects models, their children and
 * linked copies, prepares support objects, disables markers, clears view options and publishes a
 * change. In both cases the vertex selection count is reset first, and a change message is
 * registered only when the caller asks for it.
 */
using System;

using FCore;
using FCore.fcode;
using FCore.fcode.timeline;
using FCore.objects;


[ImageAttribute("Deselect all", SettingsPage.Edit, "Deselect all selected objects.", 0)]
sealed class DeselectAllCommand2 : CommandBase
{
    // The name the registry's callers use (CommandRegistry.Deselect).
    public void DeselectAll(bool notify) => ClearSelection(notify);

    public DeselectAllCommand2() : base(ResourceStrings.GetString(1582518960))
    {
        SetLabel(ResourceStrings.GetString(1582548983));
        SetTooltip(ResourceStrings.GetString(1582548983));
        // The shortcut flags are combined with a bitwise OR into a single key value.
        SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1
                                                   | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        IsSelected(true);
        IsReadOnly(true);
        SetItemType(typeof(PreviewDrawer));
        SetCategory(ResourceStrings2.EditCategory());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.DeselectAllText();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings2.DeselectAllText();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Goes through the registry's instance and passes true, so a ChangedMessage is registered
        // afterwards.
        CommandRegistry.DeselectAll.ClearSelection(true);
    }

    public void ClearSelection(bool p_undoable)
    {
        //  RESET SELECTION OF VERTICES ALSO
        VertexSelection.SelectedCount = 0;
        //  CHECK IF USER WANTS ONLY TO DESELECT VERTICES
        if(AppSettings.IsToolOfType(typeof(SupportRefreshTool)))
        {
            // Counts the unlocked elements so a SelectionArgs is registered only when at least one
            // was unlocked.
            int l_deselectedVertices = 0;
            foreach(RenderContext l_o in AppSettings.LoadedModels)
            {
                // Models without an overlay have nothing to unlock.
                if(l_o.overlay == null)
                    continue;

                foreach(DrawableElement l_v in l_o.overlay.GetElements())
                {
                    l_v.SetIsLocked(false);
                    l_deselectedVertices++;
                }
            }

            if(l_deselectedVertices > 0)
                EventBus.Instance().Register<SelectionArgs>(new SelectionArgs());
        }
        else
        {
            //  STANDARD DESELECT ALL BASED ON GIANT LOOP
            foreach(RenderContext l_o in AppSettings.LoadedModels)
            {
                l_o.Deselect(0u);
                foreach(ChildItem l_m in l_o.GetChildren())
                    l_m.Deselect(0u);
            }

            // Support objects are reset through Prepare instead of Deselect.
            foreach(DataOptions l_p in AppSettings.SupportObjects)
                l_p.Prepare();

            foreach(FCore.fobject.FLinkedCopy l_li in AppSettings.LinkedCopies)
                l_li.Deselect(0u);

            //  DESELECT MARKERS IN THE MAIN WINDOW
            if(AppHost.GetMainForm() != null)
                foreach(MarkerItem l_ea in AppHost.GetMainForm().Workspace.Markers)
                    l_ea.SetIsEnabled(false);

            // This branch publishes ChangedEventArgs whatever the value of p_undoable; only the
            // final ChangedMessage depends on it.
            AppSettings.ViewOptions.Clear();
            EventBus.Instance().Publish<ChangedEventArgs>(new ChangedEventArgs());
        }

        //  Notify the rest of the program
        if(p_undoable)
            EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
    }
}
