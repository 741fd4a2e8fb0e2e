/*
 * Adds a menu command on the Edit settings page that puts a linked copy of each selected model
 * next to the selection and pushes all of them onto the undo stack as one batch. The size of the
 * selection's bounding box decides how far the copies move and in which direction. After the batch
 * is pushed, the command sends change notifications through the EventBus.
 */
using System;
using System.Linq;
using FCore.fobject;
using FCore.fservices.KeyService;
using FCore.objects;

[Image("Paste as linked copies", SettingsPage.Edit, "Will paste the items copied to the clipboard to the build platform as linked copies.", 0)]
internal sealed class PasteLinkedCopiesCommand : CommandBase
{
    public static int PasteStep;

    public PasteLinkedCopiesCommand()
        : base(ResourceStrings.GetString(1582376796))
    {
        SetLabel(ResourceStrings.GetString(1582437786));
        SetTooltip(ResourceStrings.GetString(1582437762));
        SetItemType(typeof(CommandMenuItem));
        SetShortcut(FKey.Escape | FKey.F3 | FKey.F15 | FKey.A | FKey.Shift);
        IsSelected(true);
        DefaultSize = 1038;
        SetCategory(ResourceStrings2.GetEditCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.GetPasteLinkedCopiesCode();
    }

    public override string Description()
    {
        return ResourceStrings2.GetPasteLinkedCopiesDescription();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // PasteStep is reset on every run, so each copy is offset by exactly one step.
        PasteStep = 1;
        SupportBatch batch = new SupportBatch();
        Profiler.Start();
        BoundingBox bounds = new BoundingBox(AppSettings.LoadedModels.Where(model => model.IsSelected()).ToList(), true);
        float offsetY = 0f;
        float offsetX = 0f;
        // Copies move along the shorter of the box's X and Y sides, by 1.1 times that side's
        // length. For a 40 by 20 box, X > Y, so offsetY = 22 and offsetX = 0. When the two sides
        // are equal, the copies move along X.
        if (bounds.Size().X > bounds.Size().Y)
        {
            offsetY = bounds.Size().Y * 1.1f;
        }
        else
        {
            offsetX = bounds.Size().X * 1.1f;
        }
        foreach (RenderContext model in AppSettings.LoadedModels.Where(model => model.IsSelected()))
        {
            // Z is always 0, so copies stay on the same plane as their source.
            FLinkedCopy linkedCopy = new FLinkedCopy(model, new Vector3(PasteStep * offsetX, PasteStep * offsetY, 0f));
            batch.Add(new LinkedCopyWrapper(linkedCopy));
        }
        // An empty selection leaves the batch empty, and nothing is pushed onto the undo stack.
        if (batch.HasItems())
        {
            AppSettings.UndoStack.Push(batch, false);
        }
        Profiler.Stop();
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
        EventBus.Instance().Publish<ChangedEventArgs>(new ChangedEventArgs());
    }
}
