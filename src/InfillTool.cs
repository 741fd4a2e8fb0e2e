/*
 * Defines a command whose constructor sets its label, tooltip, read-only state, item type and
 * category. Code and GetDescriptionText return fixed resource strings. When the command changes,
 * it may create a finish page for a scene node it looks up.
 */
using System;

    /// <summary>
    /// Command that adds a lattice infill.
    /// </summary>
    [ImageAttribute(SettingsPage.Mesh, "\r\nWith the infill function you are able to add a lattice to the print. You can select on the diameter of the lattice and the cell size.\r\n\r\nIf you leave the checkbox 'join infill in 1 mesh' checked (recommended) then the infill is joined into 1 mesh. If you uncheck it then each part of the lattice will be added as an individual beam. This means you are able to edit the parts individually. When in transparent view mode you can select (and delete) the lattice inside the object.\r\n", 0)]
    internal sealed class InfillTool : CommandBase
    {
        public InfillTool() : base(ResourceStrings.GetString(1582522136))
        {
            // The same resource string serves as the label here and as the lookup key in
            // OnChanged.
            SetLabel(ResourceStrings.GetString(1582532394));
            SetTooltip(ResourceStrings.GetString(1582555748));
            IsReadOnly(true);
            SetItemType(typeof(CircleArcDrawing));
            SetCategory(ResourceStrings2.lmd());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string Code()
        {
            return ResourceStrings2.loh();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string GetDescriptionText()
        {
            return ResourceStrings2.loi();
        }


        protected override void OnChanged(EventArgs e)
        {
            // Base handling runs first. The page is only created when the generic check on
            // FinishInfillPage returns true. The node found by the label string is passed both to
            // the page and to AddEntry.
            base.OnChanged(e);
            if (AppHost.ajpy().peh<FinishInfillPage>())
            {
                ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582532394), false);
                FinishInfillPage page = new FinishInfillPage(node);
                AddEntry(page, node);
            }
        }
    }
