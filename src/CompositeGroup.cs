/*
 * Holds a list of ICommandTarget children and passes each lifecycle call on to them. Initialize
 * and Shutdown visit the children in insertion order, and UpdateReverse visits them last to first.
 * DescribeAll joins a looked-up header line with each child's own description.
 */
using System;

public sealed class CompositeGroup : CreationTimestamp, ICommandTarget
{
    public System.Collections.Generic.List<ICommandTarget> Children;
    public CompositeGroup()
    {
        Children = new System.Collections.Generic.List<ICommandTarget>();
    }

    public bool HasChildren()
    {
        return Children.Count > 0;
    }

    public void Initialize()
    {
        foreach (var ctl in Children)
            ctl.Initialize();
    }

    public void UpdateReverse()
    {
        // Counting down from Count - 1 means an empty list runs no iterations, and children added
        // as A, B, C are updated C, B, A.
        for (int i = Children.Count - 1; i >= 0; i--)
            Children[i].UpdateReverse();
    }

    public void Shutdown()
    {
        foreach (var ctl in Children)
            ctl.Shutdown();
    }

    public void AddChild(ICommandTarget ctl)
    {
        Children.Add(ctl);
    }

    public void AddChildren(System.Collections.Generic.List<ICommandTarget> ctls)
    {
        Children.AddRange(ctls);
    }

    /// <summary>
    /// Compares exact runtime types, so a child whose type derives from childType does not match.
    /// </summary>
    public bool ContainsChildOfType(Type childType)
    {
        foreach (var ctl in Children)
            if (ctl.GetType().Equals(childType))
                return true;

        return false;
    }

    public string DescribeAll()
    {
        // Each child's text is followed by a newline, so two children give three lines and the
        // result ends with a trailing newline.
        var text = EncodedStringTable.LookupString(-2032522884) + Environment.NewLine;

        foreach (var ctl in Children)
            text += ctl.DescribeAll() + Environment.NewLine;

        return text;
    }
}
