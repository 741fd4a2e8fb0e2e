/// <summary>
/// Reverts or reapplies one change to an attached object group by holding the settings from before
/// and after it. Undo hands the old settings to the group and Redo the new ones; each then marks
/// the group's owner modified and sends a change notice, and skips both when the group has no
/// owner. Execute runs Undo, and the ICommandTarget members forward to Undo, Redo, Execute and
/// GetDescription. The notify argument is not stored.
/// </summary>
internal sealed class AttachedObjectCommand : CreationTimestamp, ICommandTarget
{
	private FCore.objects.FAttachedObjectSettings oldSettings;
	private FCore.objects.FAttachedObjectSettings newSettings;
	private AttachedObjectGroup target;

	public AttachedObjectCommand(AttachedObjectGroup group, FCore.objects.FAttachedObjectSettings before, FCore.objects.FAttachedObjectSettings after, bool notify)
	{
		oldSettings = before;
		newSettings = after;
		target = group;
	}

	public void Undo()
	{
		target.OnSettingsChanged(oldSettings);
		if (target.GetOwner() != null)
		{
			SceneState.undoHistory.MarkModified(target.GetOwner());
			SceneState.undoHistory.NotifyChanged(target.GetOwner());
		}
	}

	public void Redo()
	{
		target.OnSettingsChanged(newSettings);
		if (target.GetOwner() != null)
		{
			SceneState.undoHistory.MarkModified(target.GetOwner());
			SceneState.undoHistory.NotifyChanged(target.GetOwner());
		}
	}

	public void Execute()
	{
		Undo();
	}

	/// <summary>
	/// Uses an empty owner name when the group has no owner.
	/// </summary>
	public string GetDescription()
	{
		// Five parts are joined in order: looked-up text, group name, looked-up text, owner name,
		// looked-up text.
		string[] parts = new string[5];
		parts[0] = EncodedStringTable.LookupString(-2032522700);
		parts[1] = target.Name;
		parts[2] = EncodedStringTable.LookupString(-2032509593);
		parts[3] = target.GetOwner() != null ? target.GetOwner().Name : string.Empty;
		parts[4] = EncodedStringTable.LookupString(-2032509569);
		return string.Concat(parts);
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Undo();

    void ICommandTarget.UpdateReverse() => Redo();

    void ICommandTarget.Shutdown() => Execute();

    string ICommandTarget.DescribeAll() => GetDescription();
}
