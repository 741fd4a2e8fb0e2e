/*
 * Merges the meshes of all selected object groups into one new object group, as a single undo
 * step. First it checks that a multiple selection was made and passes validation. Then it collects
 * every non-null mesh and queues a StlListCommand per source group. It builds the merged model and
 * queues its registration, and runs the whole CompositeGroup through undoHistory. The new group
 * takes the label of the first selected object in stlObjects and the colour of the last mesh seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

[ToolbarHint(CommandCategory.Mesh, "\r\nThe join disjoint mesh command joins multiple parts in 1 single part. You can use this for example after first splitting your part; editing and then joining it together again. Please note that this can't be run on parts with supports or other attached objects.\r\n", 0)]
internal sealed class JoinDisjointMeshCommand : ElementBase2
{
    public JoinDisjointMeshCommand() : base(EncodedStringTable.LookupString(-2032533237))
    {
        // Category and description are set from the same string key, so both show the same text.
        SetCategory(EncodedStringTable.LookupString(-2032479479));
        SetDescription(EncodedStringTable.LookupString(-2032479479));
        SetElementType(typeof(MarkerShapesLayer));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    #region Public Methods

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText251();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText251();
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Nothing happens unless the multi-item selection succeeds; a cancelled or failed
        // selection leaves the scene untouched.
        if(!SelectionHelper.TrySelectMultipleItems(false))
        {
            return;
        }

        List<ObjectGroup> lastselected = SceneState.GetActiveObjects();
        bool flag = SelectionHelper.ValidateSelection(lastselected, false);
        if(flag)
        {
            // The mode is switched to three for the merge and back to one after the undo step
            // runs; if validation fails, neither switch happens.
            SelectionHelper.SetModeThree();
            CompositeGroup scplog = new CompositeGroup();
            List<MeshModel> extracomps = new List<MeshModel>();
            // First throws if no object in stlObjects is selected; the label comes from that
            // list's order, not from the order of lastselected.
            string name = (from x in SceneState.stlObjects
            where x.GetSelected()
            select x).First<ObjectGroup>().Label;
            // Each non-null mesh overwrites this, so the merged model gets the colour of the last
            // mesh visited, or black when no mesh was found.
            SKColor color = SKColors.Black;
            foreach(ObjectGroup fstl in lastselected)
            {
                foreach(MeshModel model in fstl.GetAllMeshes())
                {
                    MeshModel mesh = model;
                    if(mesh != null)
                    {
                        color = mesh.GetColor();
                        extracomps.Add(mesh);
                    }
                }

                // One StlListCommand per source group goes into the composite before the merged
                // model's registrar is added.
                scplog.AddChild(new StlListCommand(fstl));
            }

            MeshModel basecomp = MeshModel.Merge(extracomps, color);
            basecomp.FinishBuild(30, 30, false);
            ObjectGroup fstl2 = new ObjectGroup(name, basecomp);
            scplog.AddChild(new ModelRegistrar(fstl2));
            // The composite with all child commands is handed to undoHistory as one step, so it is
            // undone as a unit.
            SceneState.undoHistory.RunStep(scplog, false);
            SelectionHelper.SetModeOne();
        }
    }

    #endregion Protected Methods
}
