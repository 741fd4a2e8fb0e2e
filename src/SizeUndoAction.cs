/// <summary>
/// Records a BraceElement's StartSize and Scale so undo and redo restore them; both pairs start
/// equal, so Redo values must be set afterwards.
/// </summary>
internal sealed class SizeUndoAction : UndoCommand2 {
	public BraceElement  Target;
	public float  RedoWidth;
	public float  UndoWidth;
	public float  RedoHeight;
	public float  UndoHeight;
  public SizeUndoAction(BraceElement element) {
    Target = element;
    UndoWidth = element.StartSize;
    RedoWidth = element.StartSize;
    UndoHeight = element.Scale;
    RedoHeight = element.Scale;
  }

  public override void Undo() {
    Target.StartSize = UndoWidth;
    Target.Scale = UndoHeight;
  }

  public override void Redo() {
    Target.StartSize = RedoWidth;
    Target.Scale = RedoHeight;
  }

  public override void CombineHash(ref int hash) {
    // The hash combines only the target's InstanceId.
    hash = 0 + hash * 31 + Target.InstanceId.GetHashCode();
  }
}
