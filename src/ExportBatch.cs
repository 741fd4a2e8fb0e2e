/// <summary>
/// Groups parts, supports and bases of one lattice into a single undoable command; any list passed
/// as null becomes an empty list, so the loops and HasContent need no null checks. With isRemoval
/// false, Export adds parts as nodes, then supports as beams, then bases as plates, and
/// ExportInReverse removes them in the opposite order; with isRemoval true the two roles swap.
/// ExportDefault simply reruns Export. After either direction the lattice owner is registered with
/// the undo history, and Describe builds the command text from a table string plus the owner's
/// label.
/// </summary>
public sealed class ExportBatch : CreationTimestamp, ICommandTarget
{
    public SupportLattice Lattice;

    public System.Collections.Generic.List<NodeLine> Supports;

    public System.Collections.Generic.List<StructuralMember> Parts;

    public System.Collections.Generic.List<BraceElement> Bases;

    private bool isRemoval;

    public ExportBatch(SupportLattice lattice, System.Collections.Generic.List<StructuralMember> parts = null, System.Collections.Generic.List<NodeLine> supports = null, System.Collections.Generic.List<BraceElement> bases = null, bool isRemoval = false)
    {
        this.Lattice = lattice;
        this.isRemoval = isRemoval;
        System.Collections.Generic.List<StructuralMember> list;
        if (parts == null)
        {
            list = new System.Collections.Generic.List<StructuralMember>();
        }
        else
        {
            list = parts;
        }

        this.Parts = list;
        System.Collections.Generic.List<NodeLine> list2;
        if (supports != null)
        {
            list2 = supports;
        }
        else
        {
            list2 = new System.Collections.Generic.List<NodeLine>();
        }

        this.Supports = list2;
        this.Bases = bases ?? new System.Collections.Generic.List<BraceElement>();
    }

    public bool HasContent()
    {
        return this.Supports.Count > 0 || this.Parts.Count > 0 || this.Bases.Count > 0;
    }

    public void Export()
    {
        if (this.isRemoval)
        {
            this.RemoveAll();
        }
        else
        {
            this.AddAll();
        }

        SceneState.undoHistory.AddChangedObject(this.Lattice.GetOwner());
        SceneState.undoHistory.UpdateChangedObject(this.Lattice.GetOwner());
    }

    public void ExportInReverse()
    {
        if (this.isRemoval)
        {
            this.AddAll();
        }
        else
        {
            this.RemoveAll();
        }

        SceneState.undoHistory.AddChangedObject(this.Lattice.GetOwner());
        SceneState.undoHistory.UpdateChangedObject(this.Lattice.GetOwner());
    }

    public void ExportDefault()
    {
        this.Export();
    }

    private void AddAll()
    {
        foreach (StructuralMember part in this.Parts)
        {
            this.Lattice.AddNode(part);
        }
        foreach (NodeLine support in this.Supports)
        {
            this.Lattice.AddBeam(support);
        }

        foreach (BraceElement brace in this.Bases)
        {
            this.Lattice.AddPlate(brace);
        }
    }

    private void RemoveAll()
    {
        foreach (BraceElement brace in this.Bases)
        {
            this.Lattice.RemovePlate(brace);
        }
        foreach (NodeLine support in this.Supports)
        {
            this.Lattice.RemoveBeam(support);
        }

        foreach (StructuralMember part in this.Parts)
        {
            this.Lattice.RemoveNode(part);
        }
    }

    public string Describe()
    {
        return EncodedStringTable.LookupString(-2032522499) + this.Lattice.GetOwner().Label;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Export();

    void ICommandTarget.UpdateReverse() => ExportInReverse();

    void ICommandTarget.Shutdown() => ExportDefault();

    string ICommandTarget.DescribeAll() => Describe();
}
