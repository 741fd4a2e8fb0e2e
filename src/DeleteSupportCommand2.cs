/*
 * On activation, every marked child of every loaded model is wrapped in a ShapeGroupMembership and
 * gathered into one SupportBatch. If the batch can execute, it is run through the undo stack as a
 * single step. Any open AttachedSettingsEditor tool is then closed. The constructor sets the
 * label, tooltip, combined key shortcut, item type and category.
 */
using FCore;
using FCore.fservices;
using FCore.objects;
using System;
using System.Linq;

[ImageAttribute("Delete entire support", SettingsPage.Edit, "Will delete the entire support of which only a part may be selected.", 0)]
internal sealed class DeleteSupportCommand2 : CommandBase
{

    public DeleteSupportCommand2() : base(ResourceStrings.GetString(1582519030))
    {
        SetLabel(ResourceStrings.GetString(1582531818));
        SetTooltip(ResourceStrings.GetString(1582531818));
        Shortcut(KeyService.FKey.F3 | KeyService.FKey.F7 | KeyService.FKey.OemBackslash | KeyService.FKey.Control);
        IsSelected(true);
        IsReadOnly(true);
        SetItemType(typeof(SymbolDrawing));
        SetCategory(ResourceStrings2.EditCategory());
    }

    public override String Code()
    {
        return ResourceStrings2.DeleteEntireSupport();
    }

    public override string Description() => ResourceStrings2.DeleteEntireSupport();

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);
        var res = new SupportBatch();
        foreach (RenderContext st in AppSettings.LoadedModels)
        {
            // The marked children are copied into a list before any entries are built, so the loop
            // walks a fixed snapshot.
            foreach (var obj in st.GetChildren().Where(t => t.IsMarked()).ToList())
            {
                res.Add(new ShapeGroupMembership(st, obj));
            }
        }
        // An empty batch is never put on the undo stack, but the panel below is refreshed either
        // way.
        if (res.CanExec())
        {
            AppSettings.UndoStack.Execute(res, false);
        }
        AppHost.GetToolHost().CloseToolOfType<AttachedSettingsEditor>();
    }
}
