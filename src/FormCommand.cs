/*
 * Declares an abstract base for support commands that act on chunks and build layers. It also
 * declares a toolbar command that fuses each main-layer part's supports into the part's mesh. When
 * the command changes, it goes through every main-layer object group that has support children and
 * gathers the group's meshes plus those of its supports; lattices add their generated render
 * groups. It merges these with the part's first mesh color and simplifies the result. All mesh
 * replacements and support registrations go into one composite undo entry. Selection mode is set
 * before the work and reset after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MiteZa.objects;

internal abstract class SupportCommandBase : TimedOperation {
    public bool IsActive;

    protected SupportCommandBase(string name) : base(name) {
    }

    /// <summary>
    /// Subclasses do their work here; PostProcess is an optional later hook whose default does
    /// nothing.
    /// </summary>
    public abstract void Do(List<Chunk> selection, int action, List<BuildLayer> buildLayers);

    public virtual void PostProcess(List<BuildLayer> buildLayers) {
    }
}

[ToolbarHintAttribute(
    CommandCategory.Mesh,
    @"With this command you can join existing supports connected to a part with the main mesh of the part. You can use this if you want to add extra supports to other supports that don't directly allow that.",
    0)]
internal sealed class JoinSupportsCommand : ElementBase2 {

    public JoinSupportsCommand() : base("Fuse Supports") {
        SetCategory("FuseSupports");
        SetDescription(@"Alt+6");
        SetElementType(typeof(TriangleSampleScene));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
        Priority = 1158;
        SetModified(false);
    }

    public override string GetTag() {
        return LocalizedStrings.ResourceText259();
    }

    public override string GetDescription() {
        return LocalizedStrings.ResourceText260();
    }

    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        JoinConnectedSupports();
    }

    public void JoinConnectedSupports() {
        SelectionHelper.SetModeThree();

        List<MeshModel> meshes;
        CompositeGroup group = new CompositeGroup();

        foreach (ObjectGroup s in SceneState.stlObjects.Where(a => a.GetAlignment() == DisplayLayer.Main)) {
            if (s.GetChildren().Any(a => a.IsSupport())) {
                meshes = new List<MeshModel>();
                meshes.AddRange(s.GetMeshes());

                foreach (AttachedObjectGroup child in s.GetChildren().Where(a => a.IsSupport())) {
                    if (child is SupportLattice lattice) {
                        meshes.AddRange(lattice.CreateRenderGroups());
                    } else {
                        foreach (MeshModel m in child.GetMeshes()) {
                            meshes.Add(m);
                        }
                    }
                }

                if (meshes.Count > 0) {
                    // The fused mesh takes the color of the part's own first mesh, not that of any
                    // support.
                    MeshModel merged = MeshModel.Merge(meshes, s.GetMeshes().First().GetColor());
                    merged.Simplify(30, 30, false);

                    ObjectEditCommand edit = new ObjectEditCommand(s, merged);
                    group.AddChild(edit);

                    // One registration per support child goes into the same group as the mesh
                    // edit, so both end up in a single undo entry.
                    foreach (AttachedObjectGroup child in s.GetChildren().Where(a => a.IsSupport())) {
                        ItemRegistration registration = new ItemRegistration(s, child);
                        group.AddChild(registration);
                    }
                }
            }
        }

        // The group is pushed only when at least one part was changed, so a scene without supports
        // leaves the undo history untouched.
        if (group.HasChildren()) {
            SceneState.undoHistory.Push(group, false);
        }

        SelectionHelper.SetModeOne();
    }
}
