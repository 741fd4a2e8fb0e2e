/*
 * Wraps a node and its object group as an undoable command: doing removes the node from the node
 * list of the group's Owner, undoing appends it back, and shutdown removes it again. When Owner is
 * null, each step does nothing.
 */
using System.Collections.Generic;
using FCore.objects;

internal sealed class TreeItemAdapter : CreationTimestamp, ICommandTarget
{
	private ObjectGroup model;

	private Node item;

	public TreeItemAdapter(ObjectGroup model, Node item)
	{
		this.SetModel(model);
		this.SetItem(item);
	}

	public ObjectGroup GetModel()
	{
		return this.model;
	}

	public void SetModel(ObjectGroup value)
	{
		this.model = value;
	}

	public Node GetItem()
	{
		return this.item;
	}

	public void SetItem(Node value)
	{
		this.item = value;
	}

	public void RemoveFromParent()
	{
		if (this.GetModel().Owner != null)
		{
			List<Node> list = this.GetModel().Owner.GetNodes();
			// List.Remove drops only the first matching entry and does nothing if the node is
			// absent.
			list.Remove(this.GetItem());
		}
	}

	public void AddToParent()
	{
		if (this.GetModel().Owner != null)
		{
			List<Node> list = this.GetModel().Owner.GetNodes();
			// Add appends at the end, so after undo the node may sit at a different index than it
			// had before removal.
			list.Add(this.GetItem());
		}
	}

	public void Detach()
	{
		this.RemoveFromParent();
	}

	public string GetLabel()
	{
		string text = EncodedStringTable.LookupString(-2032522621);
		return text + this.GetModel().Name;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveFromParent();

    void ICommandTarget.UpdateReverse() => AddToParent();

    void ICommandTarget.Shutdown() => Detach();

    string ICommandTarget.DescribeAll() => GetLabel();
}
