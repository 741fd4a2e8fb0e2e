using System;
using System.Linq;
using FCore.fobject;
using FCore.objects;

[ImageAttribute("Focus", SettingsPage.Edit, "Focus on 1 item. If the current item is already in focus removes the focus by making other objects visible again.", 0)]
sealed class FocusCommand2 : CommandBase
{
    public FocusCommand2() : base(ResourceStrings.GetString(1582519165)) { 
        SetLabel(ResourceStrings.GetString(1582554201));
        SetTooltip(ResourceStrings.GetString(1582554201));
        SetItemType(typeof(FocusPicker));
        SetCategory(ResourceStrings2.mpq());
        IsLocked(true); 
    }

    public override string Code() {
        return ResourceStrings2.lij();
    }

    public override string GetDescriptionText() {
        return ResourceStrings2.lij();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // Only the first regular model is focused; with none, nothing changes.
        RenderContext first = AppSettings.GetRegularModels().FirstOrDefault();
        if (first != null)
            ApplyFocus(first);
    }

    public void ApplyFocus(RenderContext item)
    {
        CommandRegistry.Deselect.PerformClick(new FileOpenedEventArgs());
        // When item has IsShown set and more than one model is active, every other model and linked
        // copy is cleared. When it is the only active one, they are all set again, undoing an
        // earlier focus.
        if (item.IsShown)
        {
            if (AppSettings.CountActiveModels() > 1)
            {
                foreach (RenderContext other in AppSettings.LoadedModels.Where(model=> model != item)) other.IsShown = false;
                foreach (FLinkedCopy copy in AppSettings.LinkedCopies) copy.IsShown = false;
            }
            else
            {
                foreach (RenderContext other in AppSettings.LoadedModels.Where(model => model != item)) other.IsShown = true;
                foreach (FLinkedCopy copy in AppSettings.LinkedCopies) copy.IsShown = true;
            }
        }
        else
        {
            foreach (RenderContext other in AppSettings.LoadedModels.Where(model=> model != item)) other.IsShown = false;
            foreach (FLinkedCopy copy in AppSettings.LinkedCopies) copy.IsShown = false;
        }

        // Set in every branch, including the one that restores the others.
        item.IsShown = true;
        AppHost.camera.LookAt(item.GetPrimaryBox().Center() + 3 * item.GetPrimaryBox().Size(), item.GetPrimaryBox().Center());
        // Events are raised only after all IsShown changes, so listeners see the final state.
        EventBus.Instance().Register<ChangedEventArgs>(new ChangedEventArgs());
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
        AppSettings.ComputeModelTotals();
    }
}
