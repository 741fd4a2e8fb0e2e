/// <summary>
/// Places a linked copy of every object in SceneState.stlObjects whose xhf() is true. Each copy is
/// shifted by a fixed offset from its source and added to one CompositeGroup, which goes to the
/// undo history as a single entry. The offset is 1.1 times one of two bounding-box values, applied
/// on a single axis. SelectionHelper modes three and one bracket the work, and OptionFlags and a
/// sticky ChangedMessage2 are published at the end.
/// </summary>
[ToolbarHint("Paste as linked copies", CommandCategory.Edit, "Will paste the items copied to the clipboard to the build platform as linked copies.", 0)]
internal sealed class PasteLinkedCopiesCommand : ElementBase2
{
    /// <summary>
    /// Public and static, so it is shared by all instances. It is reset to 1 on every run and
    /// multiplies the offset.
    /// </summary>
    public static int PasteIndex;

    public PasteLinkedCopiesCommand() : base(EncodedStringTable.LookupString(-2032648815))
    {
        SetCategory(EncodedStringTable.LookupString(-2032435652));
        SetDescription(EncodedStringTable.LookupString(-2032435708));
        SetElementType(typeof(ArcSymbolDrawing));
        __n09ccaa8d69285215973080cb(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F3 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Shift);
        __n96eddc89df60fbedf7124ad3(true);
        Priority = 1038;
        SetHelpText(LocalizedStrings.rjo());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0262();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0272();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        PasteIndex = 1;
        BoundingBox2 bounds;
        CompositeGroup group = new CompositeGroup();
        SelectionHelper.SetModeThree();
        // The bounds cover the same filtered objects that the loop below copies.
        bounds = new BoundingBox2(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(SceneState.stlObjects, (FCore.objects.ObjectGroup item) => item.xhf())), true);
        float offsetY = 0f;
        float offsetX = 0f;
        // Example: with the first value 50 and the second 20, offsetY becomes 22 and offsetX stays
        // 0, so every copy moves by (0, 22, 0); otherwise the shift is on X.
        if (bounds.vnp().dje_z4YYDLJFR_ejd > bounds.vnp().dje_zSSQQKY5C_ejd)
        {
            offsetY = bounds.vnp().dje_zSSQQKY5C_ejd * 1.1f;
        }
        else
        {
            offsetX = bounds.vnp().dje_z4YYDLJFR_ejd * 1.1f;
        }
        foreach (FCore.objects.ObjectGroup source in System.Linq.Enumerable.Where(SceneState.stlObjects, (FCore.objects.ObjectGroup item) => item.xhf()))
        {
            FCore.fobject.FLinkedCopy copy = new FCore.fobject.FLinkedCopy(source, new Vector33(PasteIndex * offsetX, PasteIndex * offsetY, 0f));
            group.AddChild(new LinkedCopyEntry(copy));
        }
        // An undo entry is recorded only if at least one copy was made; the messages below are
        // published either way.
        if (group.HasChildren())
        {
            SceneState.undoHistory.mdn(group, false);
        }
        SelectionHelper.SetModeOne();
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        MessageBus.GetInstance().SetSticky<ChangedMessage2>(new ChangedMessage2());
    }
}
