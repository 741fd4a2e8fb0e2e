/// <summary>
/// Wraps one nest area and the machine it belongs to. It is an undoable command that adds the area
/// to the machine's nestareas list or removes it from that list. Each change publishes a
/// ChangeEvent.
/// </summary>
internal sealed class NestAreaItem : CreationTimestamp, ICommandTarget
{
	private FCore.pelleria.public_objects.NestArea nestArea;
	private FCore.pelleria.Machine machine;

	public NestAreaItem(FCore.pelleria.public_objects.NestArea area, FCore.pelleria.Machine owner)
	{
		SetNestArea(area);
		SetMachine(owner);
	}

	public FCore.pelleria.public_objects.NestArea GetNestArea()
	{
		return nestArea;
	}

	public void SetNestArea(FCore.pelleria.public_objects.NestArea area)
	{
		nestArea = area;
	}

	public FCore.pelleria.Machine GetMachine()
	{
		return machine;
	}

	public void SetMachine(FCore.pelleria.Machine owner)
	{
		machine = owner;
	}

	public void AddToNestAreas()
	{
		// A null list is created first. Removing from a machine that has no areas then just leaves
		// an empty list instead of failing.
		if (GetMachine().nestareas == null)
		{
			GetMachine().nestareas = new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea>();
		}

		GetMachine().nestareas.Add(GetNestArea());
		MessageBus.GetInstance().Publish(new ChangeEvent());
	}

	public void RemoveFromNestAreas()
	{
		if (GetMachine().nestareas == null)
		{
			GetMachine().nestareas = new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea>();
		}

		// List.Remove drops only the first equal entry, so an area added twice stays listed after
		// one removal.
		GetMachine().nestareas.Remove(GetNestArea());
		MessageBus.GetInstance().Publish(new ChangeEvent());
	}

	public void Apply()
	{
		AddToNestAreas();
	}

	public string GetDisplayName()
	{
		// The shown text is a string-table prefix followed by the area's Name.
		return EncodedStringTable.LookupString(-2032522266) + GetNestArea().Name;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => AddToNestAreas();

    void ICommandTarget.UpdateReverse() => RemoveFromNestAreas();

    void ICommandTarget.Shutdown() => Apply();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
