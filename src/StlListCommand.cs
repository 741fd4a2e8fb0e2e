/*
 * Records one object group in the scene's STL list so it can be taken out or put back. Undo
 * removes it, Redo adds it again, and Execute runs Undo. Each change sets the slicer as outdated
 * when it is not already. The description is a looked-up prefix followed by the group name.
 */
using FCore.objects;
using System.Collections.Generic;

internal sealed class StlListCommand : CreationTimestamp, ICommandTarget
{
	private ObjectGroup stl;

	public StlListCommand(ObjectGroup group)
	{
		SetStl(group);
	}

	public ObjectGroup GetStl()
	{
		return stl;
	}

	public void SetStl(ObjectGroup group)
	{
		stl = group;
	}

	public void Undo()
	{
		SceneState.stlObjects.Remove(GetStl());
		// Whether it is removed or added, the slicer ends up outdated because the set of STL
		// objects has changed.
		if (!SceneState.GetSlicer().IsOutdated())
		{
			SceneState.GetSlicer().SetOutdated(true);
		}
	}

	public void Redo()
	{
		SceneState.stlObjects.Add(GetStl());
		if (SceneState.GetSlicer().IsOutdated())
		{
			return;
		}
		SceneState.GetSlicer().SetOutdated(true);
	}

	public void Execute()
	{
		Undo();
	}

	public string GetDescription()
	{
		string prefix = EncodedStringTable.LookupString(-2032522686);
		string description = prefix + GetStl().Name;
		return description;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Undo();

    void ICommandTarget.UpdateReverse() => Redo();

    void ICommandTarget.Shutdown() => Execute();

    string ICommandTarget.DescribeAll() => GetDescription();
}
