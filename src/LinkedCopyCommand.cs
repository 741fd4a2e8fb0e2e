using System;
using System.Linq;
using FCore.objects;



/// <summary>
/// Undoable move of a linked copy. Only the translation part of either matrix is applied.
/// </summary>
internal sealed class LinkedCopyCommand : CreationTimestamp, ICommandTarget
{

	private Matrix42 transform;

	private Matrix42 inverseTransform;

	private FCore.fobject.FLinkedCopy linkedCopy;

	public LinkedCopyCommand(Matrix42 transform, FCore.fobject.FLinkedCopy linkedCopy)
	{
		this.transform = transform;
		this.linkedCopy = linkedCopy;
		// The inverse is computed once here. ApplySecond uses it to undo ApplyFirst, and Apply
		// repeats ApplyFirst.
		inverseTransform = transform.Inverted();
	}

	public void ApplyFirst()
	{
		ApplyTransform(transform);
	}

	public void ApplySecond()
	{
		ApplyTransform(inverseTransform);
	}

	public void Apply()
	{
		ApplyFirst();
	}

	private void ApplyTransform(Matrix42 matrix)
	{
		Vector3 offset = matrix.GetTranslation();
		linkedCopy.Translate(offset.X, offset.Y, offset.Z);
	}

	public string GetDescription()
	{
		return EncodedStringTable.LookupString(-2032523201);
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ApplyFirst();

    void ICommandTarget.UpdateReverse() => ApplySecond();

    void ICommandTarget.Shutdown() => Apply();

    string ICommandTarget.DescribeAll() => GetDescription();
}
