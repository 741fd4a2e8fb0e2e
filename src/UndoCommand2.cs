/// <summary>
/// One undoable step of a support edit. The hash lets the history tell whether steps change the
/// same things; a step may override any of the three hash names (they chain to one another).
/// </summary>
public abstract class UndoCommand2
{
    public abstract void Undo();

    public abstract void Redo();

    public virtual void AccumulateHash(ref int hashcode)
    {
        CombineHash(ref hashcode);
    }

    public virtual void CombineHash(ref int hash)
    {
        HashInto(ref hash);
    }

    public virtual void HashInto(ref int hash)
    {
    }

    /// <summary>
    /// Applies the step again (the update pass of a batch).
    /// </summary>
    public void UpdateAll()
    {
        Redo();
    }

    /// <summary>
    /// Takes the step back (the refresh pass of a batch).
    /// </summary>
    public void RefreshAll()
    {
        Undo();
    }
}
