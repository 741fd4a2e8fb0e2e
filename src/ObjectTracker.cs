/*
 * Undoable action that adds one item to a group's children. Initialize and Shutdown add it, and
 * UpdateReverse removes it. After each change the group is marked changed and refreshed in the
 * undo history. BuildDisplayText names the item and the group. ByteBuffer2 is a byte array sized
 * at construction with an IsDirty flag.
 */
using System;
using FCore.objects;

internal sealed class ObjectTracker : CreationTimestamp, ICommandTarget
{
	private ObjectGroup objects;
	private AttachedObjectGroup item;

	public ObjectTracker(ObjectGroup objects, AttachedObjectGroup item)
	{
		this.SetObjects(objects);
		this.SetItem(item);
	}

	public ObjectGroup GetObjects()
	{
		return this.objects;
	}

	public void SetObjects(ObjectGroup objects)
	{
		this.objects = objects;
	}

	public AttachedObjectGroup GetItem()
	{
		return this.item;
	}

	public void SetItem(AttachedObjectGroup item)
	{
		this.item = item;
	}

	public void AddAndRegister()
	{
		// After the item is added, the group is marked changed and then refreshed, in that order.
		this.GetObjects().GetChildren().Add(this.GetItem());
		SceneState.undoHistory.MarkChanged(this.GetObjects());
		SceneState.undoHistory.Refresh(this.GetObjects());
	}

	public void RemoveAndUnregister()
	{
		// Mirrors AddAndRegister, so an undo leaves the children as they were before the add.
		this.GetObjects().GetChildren().Remove(this.GetItem());
		SceneState.undoHistory.MarkChanged(this.GetObjects());
		SceneState.undoHistory.Refresh(this.GetObjects());
	}

	public void Attach()
	{
		this.AddAndRegister();
	}

	public string BuildDisplayText()
	{
		// The text is the item's name, a separator from the string table, then the group's name.
		return this.GetItem().DisplayName + EncodedStringTable.LookupString(-2032522386) + this.GetObjects().DisplayName;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => AddAndRegister();

    void ICommandTarget.UpdateReverse() => RemoveAndUnregister();

    /// <summary>
    /// Redo goes through Attach, which calls AddAndRegister again.
    /// </summary>
    void ICommandTarget.Shutdown() => Attach();

    string ICommandTarget.DescribeAll() => BuildDisplayText();
}

/// <summary>
/// Holds a fixed-size byte array; a size of zero gives an empty array.
/// </summary>
public sealed class ByteBuffer2
{
	public byte[] Data;
	public bool IsDirty;

	public ByteBuffer2(int size)
	{
		this.Data = new byte[size];
	}

	public void Clear()
	{
		// Zeroes every byte but keeps the array and leaves IsDirty unchanged.
		Array.Clear(this.Data);
	}
}
