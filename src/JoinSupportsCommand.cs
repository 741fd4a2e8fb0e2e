/*
 * On each change, the command looks at every loaded model whose mode is the zero value of
 * ItemKind3 and checks it for marked children. For a model with marked children, it merges the
 * model's own meshes with the meshes held by those children into one face mesh. It then queues a
 * DocumentJob for that mesh and a ShapeGroupMembership per marked child into a shared
 * SupportBatch. The whole run becomes a single undo step, recorded only if anything was queued.
 */
using FCore.objects;
using FTreeListObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[ImageAttribute(SettingsPage.Mesh, "With this command you can join existing supports connected to a part with the main mesh of the part. You can use this if you want to add extra supports to other supports that don't directly allow that.", 0)]
internal sealed class JoinSupportsCommand2 : CommandBase
{
    public JoinSupportsCommand2():base(ResourceStrings.GetString(1582522075))
    {
        SetLabel(ResourceStrings.GetString(1582526739));
        SetTooltip(ResourceStrings.GetString(1582526779));
        SetItemType(typeof(SampleShapeLayout));
        SetCategory(ResourceStrings2.lcd());
        DefaultSize = 1158;
        IsReadOnly(false);
    }
    public override string Code()
    {
        return ResourceStrings2.lrs();
    }
    public override string Description()
    {
        return ResourceStrings2.lrt();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The join runs after the base handler, so every change event triggers a full pass over
        // the loaded models.
        JoinSupportsToMesh();
    }
    public void JoinSupportsToMesh()
    {
        RenderContext entity;
        Profiler.Begin();
        SupportBatch fct = new SupportBatch();

        // default(ItemKind3) is the enum's zero value, so only models in that mode are considered.
        var stls = AppSettings.LoadedModels.Where(_ => _.GetMode() == default(ItemKind3));
     
        foreach (var item in stls )
        {
            entity = item;
            var suppI = entity.GetChildren().Where(_ => _.IsMarked());
            if (suppI.Any())
            {
                // cnt counts only the children's meshes, not the part's, so a merge happens only
                // when at least one marked child holds a mesh.
                int cnt = 0;
                List<Mesh> allItems = new List<Mesh>();
                // The part's meshes go into the merge, followed by the meshes of the marked children.
                allItems.AddRange(entity.GetMeshList());
                foreach (ChildItem item2 in entity.GetChildren().Where(_ => _.IsMarked()))
                {
                    foreach (var fd in item2.GetChildren())
                    {
                        allItems.Add(fd);
                        cnt++;
                    }
                }
                if (cnt > 0)
                {
                    // First() requires the part to have at least one mesh. The merged mesh takes
                    // its colour from that first mesh.
                    FaceMesh fm = FaceMesh.MergeMeshesWithFaces(allItems, entity.GetMeshList().First().GetColor());
                    fm.AssignNeighbors(30, 30, false);
                    DocumentJob cp = new DocumentJob(entity, fm);
                    fct.Add(cp);

                    // The membership entries are added after the mesh job, one per marked child,
                    // so the batch holds them in that order.
                    foreach (ChildItem ai in entity.GetChildren().Where(_ => _.IsMarked()))
                    {
                        ShapeGroupMembership cl = new ShapeGroupMembership(entity, ai);
                        fct.Add(cl);
                    }
                }
            }
        }

   
        // The batch reaches the undo stack only when HasAny() returns true.
        if (fct.HasAny())
            AppSettings.UndoStack.AddStep(fct, false);
        // This closes the Profiler.Begin() at the top of the method.
        Profiler.End();
    }
}
