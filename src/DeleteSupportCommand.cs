/*
 * Toolbar command whose constructor registers its texts, shortcut and element type. On change, it
 * gathers every selected child of each object group in SceneState.stlObjects into one
 * CompositeGroup of ItemRegistration entries and runs that group as a single undo-history step. It
 * then closes two tool windows.
 */
using FCore.fservices.KeyService;
using System;
using System.Linq;

    /// <summary>
    /// Delete entire support click event
    /// </summary>
    [ToolbarHint("Delete entire support", CommandCategory.Edit, "Will delete the entire support of which only a part may be selected.", 0)]
    internal sealed class DeleteSupportCommand : ElementBase2
    {
        public DeleteSupportCommand() : base(EncodedStringTable.LookupString(-2032532059))
        {
            this.SetCategory(EncodedStringTable.LookupString(-2032478342));
            this.SetDescription(EncodedStringTable.LookupString(-2032478342));
            this.AssignShortcut(FKey.F3 | FKey.F7 | FKey.OemBackslash | FKey.Control);
            this.IsSelected(true);
            this.SetElementType(typeof(SymbolDrawing));
            this.SetHelpText(LocalizedStrings.LocalizedText2032478363());
        }

        public override string GetTag() => LocalizedStrings.LocalizedText2032478342();

        public override string GetDescription() => LocalizedStrings.LocalizedText2032478342();

        protected override void OnChanged(EventArgs a)
        {
            base.OnChanged(a);
            CompositeGroup a1 = new CompositeGroup();
            foreach (FCore.objects.ObjectGroup fstl in SceneState.stlObjects)
            {
                // The selected children are copied to a list before any registration is built, so
                // the group is filled from the selection as it stands at this moment.
                foreach (AttachedObjectGroup ro in fstl.GetChildren().Where<AttachedObjectGroup>(child => child.GetSelected()).ToList<AttachedObjectGroup>())
                    a1.AddChild(new ItemRegistration(fstl, ro));
            }
            // With nothing selected, no empty step enters the undo history, but the two tools
            // below are still closed.
            if (a1.HasChildren())
                SceneState.undoHistory.RunStep(a1, false);
            AppStartup.GetMainWindow().CloseToolOfType<PanelRefreshArgs>();
            AppStartup.GetMainWindow().CloseToolOfType<AttachedObjectEditor>();
        }
    }
