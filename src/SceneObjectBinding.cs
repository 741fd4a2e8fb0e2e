/*
 * Binds a scene object group to one model item and acts as an undoable command that takes the item
 * out of the group's PartSupports operations list. Initialize removes it, UpdateReverse adds it
 * back, and Shutdown removes it again. The node is unlocked on construction, and GetDisplayName
 * labels the command with the object's Label.
 */
using System.Collections.Generic;
using FCore.objects;

internal sealed class SceneObjectBinding : CreationTimestamp, ICommandTarget
	{
		private ObjectGroup sceneObject;

		private ModelItem sceneNode;

		public SceneObjectBinding(ObjectGroup target, ModelItem node)
		{
			SetSceneObject(target);
			SetSceneNode(node);
			// Runs after both setters, since GetSceneNode returns the field SetSceneNode assigns.
			GetSceneNode().SetLocked(false);
		}

		public ObjectGroup GetSceneObject()
		{
			return sceneObject;
		}

		public void SetSceneObject(ObjectGroup target)
		{
			sceneObject = target;
		}

		public ModelItem GetSceneNode()
		{
			return sceneNode;
		}

		public void SetSceneNode(ModelItem node)
		{
			sceneNode = node;
		}

		public void RemoveFromParentList()
		{
			// Both list operations do nothing when PartSupports is null.
			if (GetSceneObject().PartSupports != null)
			{
				List<ModelItem> list = GetSceneObject().PartSupports.GetOperations();
				// List.Remove drops only the first match and leaves the list unchanged if the node
				// is absent.
				list.Remove(GetSceneNode());
			}
		}

		public void AddToParentList()
		{
			if (GetSceneObject().PartSupports != null)
			{
				List<ModelItem> list = GetSceneObject().PartSupports.GetOperations();
				// Add appends, so after undo the node sits at the end of the list rather than at
				// its earlier position.
				list.Add(GetSceneNode());
			}
		}

		public void Remove()
		{
			RemoveFromParentList();
		}

		public string GetDisplayName()
		{
			return EncodedStringTable.LookupString(-2032522585) + GetSceneObject().Label;
		}
	
    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveFromParentList();

    void ICommandTarget.UpdateReverse() => AddToParentList();

    void ICommandTarget.Shutdown() => Remove();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
