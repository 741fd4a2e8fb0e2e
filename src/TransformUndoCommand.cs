/// <summary>
/// Undoable change to a structural member that snapshots its Yaw, TopRadius and Position when
/// created. Redo writes the New fields back to the member and Undo writes the Old fields. Old and
/// New start equal, so the New fields must be set before Redo changes anything.
/// </summary>
internal sealed class TransformUndoCommand : UndoCommand2 {
    public StructuralMember Target;
    public float OldYaw;
    public float OldPitch;
    public Vector33 OldRotation;
    public float NewYaw;
    public float NewPitch;
    public Vector33 NewRotation;

    public TransformUndoCommand(StructuralMember a) {
        this.Target = a;
        this.OldYaw = a.Yaw;
        this.NewYaw = a.Yaw;
        this.OldPitch = a.TopRadius;
        this.NewPitch = a.TopRadius;
        this.OldRotation = a.Position;
        this.NewRotation = a.Position;
    }

    // CMD
    public override void Redo() {
        this.Target.Yaw = this.NewYaw;
        this.Target.TopRadius = this.NewPitch;
        this.Target.Position = this.NewRotation;
    }

    // UNDO
    public override void Undo() {
        this.Target.Yaw = this.OldYaw;
        this.Target.TopRadius = this.OldPitch;
        this.Target.Position = this.OldRotation;
    }

    /// <summary>
    /// Folds the target's Id hash into the running value as value·31 + hash.
    /// </summary>
    public override void HashInto(ref int a) => a = (a * 31) + this.Target.Id.GetHashCode();
}
