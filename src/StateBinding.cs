/*
 * StateBinding is an undoable step that keeps the group's PartSupports set from construction time.
 * Initialize and Shutdown set the group's PartSupports to null, and UpdateReverse puts the kept
 * set back.
 */
using MiteZa.objects;

internal sealed class StateBinding : CreationTimestamp, ICommandTarget
{
	private ObjectGroup _state;

	private SupportObjectSet _argument;

	public StateBinding(ObjectGroup stl)
	{
		SetState(stl);
		// Only the set present now is kept; a later assignment to the group's PartSupports is not
		// seen here.
		SetArgument(stl.PartSupports);
	}
	public ObjectGroup GetState()
	{
		return _state;
	}
	public void SetState(ObjectGroup stl)
	{
		_state = stl;
	}
	public SupportObjectSet GetArgument()
	{
		return _argument;
	}
	public void SetArgument(SupportObjectSet argument)
	{
		_argument = argument;
	}

	public void ClearArgument()
	{
		this.GetState().PartSupports = null;
	}

	public void ApplyArgument()
	{
		this.GetState().PartSupports = this.GetArgument();
	}

	public void Reset()
	{
		ClearArgument();
	}

	public string Describe()
	{
		return "Add Attachment " + this.GetState().Label;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ClearArgument();

    void ICommandTarget.UpdateReverse() => ApplyArgument();

    void ICommandTarget.Shutdown() => Reset();

    string ICommandTarget.DescribeAll() => Describe();
}
