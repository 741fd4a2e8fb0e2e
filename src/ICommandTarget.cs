/// <summary>
/// One undoable step of the undo history: do, undo, redo and a description. CompositeGroup runs
/// its children forward for do and redo and last-to-first for undo. Each step class names these
/// members its own way and maps them explicitly.
/// </summary>
public interface ICommandTarget
{
    /// <summary>Does the step.</summary>
    void Initialize();

    /// <summary>Undoes the step.</summary>
    void UpdateReverse();

    /// <summary>Redoes the step.</summary>
    void Shutdown();

    string DescribeAll();
}
