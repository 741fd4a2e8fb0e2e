/*
 * Whenever the change event fires, copies the selected scene objects and the marked linked copies
 * whose source object exists, shifts every copy beside the originals and commits them as one
 * undoable batch. Selection mode is three during the work and one afterwards, and an OptionFlags
 * message is published last, even when nothing was copied.
 */
using System.Linq;
using FCore.fobject;
using FCore.fservices.KeyService;
using FCore.objects;

[ToolbarHint("Paste", CommandCategory.Edit,
    "Will paste the items copied to the clipboard to the build platform.", 0)]
internal sealed class PasteCommand : ElementBase2
{
    /// <summary>
    /// Shared by all instances and only ever incremented; it rises before any shift is applied, so
    /// the first paste moves copies one step and the third moves them three.
    /// </summary>
    public static int PasteCount;

    public PasteCommand() : base(EncodedStringTable.LookupString(-2032532146))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480485));
        SetDescription(EncodedStringTable.LookupString(-2032480485));

        SetElementType(typeof(PasteIcon));

        AssignShortcut(FKey.Control | FKey.A | FKey.Escape | FKey.F3 | FKey.F15);
        IsSelected(true);
        SetHelpText(LocalizedStrings.rjo());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText0252();

    public override string GetDescription() => LocalizedStrings.LocalizedText0252();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        PasteCount++;
        CompositeGroup batch = new();
        SelectionHelper.SetModeThree();

        // The step comes from one box that covers the selected objects and is widened by the box
        // CreateLabel(true) returns for each marked linked copy.
        BoundingBox2 bounds = new(SceneState.stlObjects.Where(x => x.GetSelected()).ToList(), true);
        foreach (FLinkedCopy copy in SceneState.linkedCopies.Where(x => x.IsMarked()))
        {
            bounds.Merge(copy.CreateLabel(true));
        }

        float offsetY = 0f;
        float offsetX = 0f;
        // Copies move along the shorter of X and Y by 1.1 times its length: a box 50 by 20 gives
        // offsetY = 22 and offsetX = 0, and equal sides shift along X.
        if (bounds.GetSize().X > bounds.GetSize().Y)
        {
            offsetY = bounds.GetSize().Y * 1.1f;
        }
        else
        {
            offsetX = bounds.GetSize().X * 1.1f;
        }

        foreach (ObjectGroup obj in SceneState.stlObjects.Where(x => x.GetSelected()))
        {
            ObjectGroup clone = obj.CloneGroup();
            clone.DeselectByPickId(0u);
            clone.Translate(PasteCount * offsetX, PasteCount * offsetY, 0f);
            batch.AddChild(new ModelRegistrar(clone));
        }

        foreach (FLinkedCopy copy in SceneState.linkedCopies.Where(x => x.IsMarked()))
        {
            FLinkedCopy duplicate = copy.Duplicate();
            // SingleOrDefault throws when more than one scene object has the source id; with no
            // match the duplicate is simply not added.
            if (SceneState.stlObjects.SingleOrDefault(x => x.Id.Equals(copy.GetSourceId())) != null)
            {
                duplicate.DeselectByPickId(0u);
                duplicate.Translate(PasteCount * offsetX, PasteCount * offsetY, 0f);
                batch.AddChild(new LinkedCopyEntry(duplicate));
            }
        }

        // An empty batch is not run, so no undo step appears when nothing was copied.
        if (batch.HasChildren())
        {
            SceneState.undoHistory.RunStep(batch, false);
        }

        // The drawn view's selected models (AppSettings) are pasted the same way, as one AppSettings undo step.
        var selected = AppSettings.LoadedModels.Where(x => x.IsSelected()).ToList();
        if (selected.Count > 0)
        {
            // The same shorter-side rule applies, recomputed from these models' own bounds.
            BoundingBox box = new BoundingBox(selected, true);
            bool wide = box.Size().X > box.Size().Y;
            SupportBatch models = new SupportBatch();
            foreach (RenderContext model in selected)
            {
                RenderContext clone = model.Clone();
                clone.Translate(wide ? 0f : PasteCount * box.Size().X * 1.1f, wide ? PasteCount * box.Size().Y * 1.1f : 0f, 0f);
                models.Add(new StlItemHolder(clone));
            }
            AppSettings.UndoStack.Push(models, false);
        }

        SelectionHelper.SetModeOne();
        MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
    }
}
