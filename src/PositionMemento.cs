/*
 * Undoable change to a NodeLine's StartSize and EndSize, with X holding StartSize and Y holding
 * EndSize.
 */
using OpenTK.Mathematics;
using OpenTK.Graphics.OpenGL4;

internal sealed class PositionMemento : UndoCommand2
{
    public NodeLine target;
    public float oldX;
    public float oldY;
    public float newX;
    public float newY;

    /// <summary>
    /// The constructor seeds both old and new with the current sizes, so Redo leaves the line
    /// unchanged until newX and newY are assigned.
    /// </summary>
    public PositionMemento(NodeLine e)
    {
        target = e;
        oldX = e.StartSize;
        newX = e.StartSize;
        newY = e.EndSize;
        oldY = e.EndSize;
    }
    public override void Redo()
    {
        target.StartSize = newX;
        target.EndSize = newY;
    }
    public override void Undo()
    {
        target.StartSize = oldX;
        target.EndSize = oldY;
    }
    /// <summary>
    /// Mixes only the target's Id into the hash, so two mementos for the same line add the same
    /// value.
    /// </summary>
    public override void AccumulateHash(ref int hashcode)
    {
        hashcode = (hashcode * 31) + target.Id.GetHashCode();
    }
}
