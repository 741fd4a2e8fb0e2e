/*
 * Carries the triangles a change added and removed, either as whole lists or as one triangle each.
 */
using System.Collections.Generic;

/// <summary>
///     Holds the triangles added and removed by a change.
/// </summary>
internal sealed class ProgressArgs : IModelItem
{
    private List<Triangle> _added;

    private List<Triangle> _removed;

    /// <summary>
    /// Stores the given lists as they are, null included.
    /// </summary>
    public ProgressArgs(List<Triangle> added, List<Triangle> removed)
    {
        Added = added;
        Removed = removed;
    }

    /// <summary>
    /// A null argument leaves that list null rather than empty, so readers must check for null.
    /// </summary>
    public ProgressArgs(Triangle added, Triangle removed)
    {
        if (added != null)
        {
            Added = new List<Triangle> { added };
        }

        if (removed != null)
        {
            Removed = new List<Triangle> { removed };
        }
    }

    public List<Triangle> Added
    {
        get { return _added; }
        set { _added = value; }
    }

    public List<Triangle> Removed
    {
        get { return _removed; }
        set { _removed = value; }
    }
}
