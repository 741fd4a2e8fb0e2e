/*
 * Applies a Matrix42 to structural members, either a given list or every lattice node, then marks
 * the lattice dirty and records the object group in the undo history. The constructor keeps the
 * matrix and its inverse, so the primary path applies the transform and the secondary path
 * reverses it. The ICommandTarget members map onto these two paths. skipOnce makes the first
 * application skip the member updates and the scaling.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class TransformApplier : CreationTimestamp, ICommandTarget {

    private Matrix42 primaryMatrix;

    private Matrix42 secondaryMatrix;

    private ObjectGroup objectGroup;

    private SupportLattice lattice;

    private List<StructuralMember> members;

    private bool skipOnce;

    public TransformApplier(ref Matrix42 matrix, SupportLattice lattice, ObjectGroup objectGroup, List<StructuralMember> members = null, bool skipOnce = false) {
        this.primaryMatrix = matrix;
        this.secondaryMatrix = matrix.InvertedCopy();
        this.objectGroup = objectGroup;
        if (members != null) {
            // ToList copies the list, so later changes to the caller's list do not alter which
            // members are transformed.
            this.members = members.ToList<StructuralMember>();
        }
        this.skipOnce = skipOnce;
        this.lattice = lattice;
    }

    public void ApplyPrimary() {
        ApplyTo(ref primaryMatrix);
    }

    public void ApplySecondary() {
        ApplyTo(ref secondaryMatrix);
    }

    public void Apply() {
        ApplyPrimary();
    }

    private void ApplyTo(ref Matrix42 matrix) {
        // The where clause tests skipOnce, not the element, so it passes either every member or
        // none.
        foreach (StructuralMember member in (from x in this.members ?? this.lattice.GetNodes()
                                             where !this.skipOnce
                                             select x)) {
            member.ApplyTransform(ref matrix);
        }
        // Scaling happens only for whole-lattice transforms where Row0X, Row1Y and Row2Z are all
        // positive and none equals 1. Only Row0X is used as the factor.
        if (this.members == null && !this.skipOnce && matrix.Row0X() > 0f && matrix.Row1Y() > 0f && matrix.Row2Z() > 0f && matrix.Row0X() != 1f && matrix.Row1Y() != 1f && matrix.Row2Z() != 1f) {
            this.lattice.ScaleDimensions(matrix.Row0X());
        }
        // These steps run even when skipOnce left the members untouched, and clearing skipOnce
        // makes every later call transform.
        this.lattice.MarkDirty();
        this.skipOnce = false;
        SceneState.undoHistory.AddChangedObject(objectGroup);
    }

    public string GetKey() {
        return "flip";
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ApplyPrimary();

    void ICommandTarget.UpdateReverse() => ApplySecondary();

    void ICommandTarget.Shutdown() => Apply();

    string ICommandTarget.DescribeAll() => GetKey();
}
