/*
 * Undoable command that takes the translation Z of the given matrix and passes it as +d on Execute
 * and Redo and as -d on Undo to every brace captured at construction, then marks the lattice
 * dirty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FCore.objects;

internal sealed class ItemNudger : CreationTimestamp, ICommandTarget
{
    private float maximum;
    private float minimum;
    private ObjectGroup model;
    private SupportLattice lattice;
    private List<BraceElement> braces;
    private Boolean skipApply;

    public ItemNudger(ref Matrix42 transform, SupportLattice supportLattice, ObjectGroup model, List<BraceElement> braceList, Boolean first = false)
    {
		float d = transform.ExtractTranslation().Z;
		maximum = d;
		minimum = -d;
		this.model = model;
		// ToList takes a copy, so later edits to the caller's list don't change which braces are
		// moved.
		braces = braceList.ToList();
		// With first set, the first apply leaves the braces alone but still marks the lattice
		// dirty; skipApply is then cleared even when the brace list is empty.
		skipApply = first;
		lattice = supportLattice;
    }

    public void Execute()
	{
		ApplyOffset(maximum);
    }

    public void Undo()
	{
		ApplyOffset(minimum);
    }

    public void Redo() {
        Execute();
    }

	private void ApplyOffset(float value)
	{
		foreach (BraceElement p in braces)
		{
			if (skipApply)
				continue;

			p.ApplyLength(value);
		}

		lattice.MarkDirty();

		skipApply = false;
	}

    public String Describe()
    {
        return "Offset ";
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Execute();

    void ICommandTarget.UpdateReverse() => Undo();

    void ICommandTarget.Shutdown() => Redo();

    string ICommandTarget.DescribeAll() => Describe();
}
