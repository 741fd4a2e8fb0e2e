/*
 * ScaledState is an undoable step that holds a target group and two floats, writing one or the
 * other into the group through SetAngle. After each write it registers the group with the undo
 * history, then refreshes preview and slicing. Initialize and Shutdown apply the old value, and
 * UpdateReverse applies the new one.
 */
using MiteZa.objects;

internal sealed class ScaledState : CreationTimestamp, ICommandTarget
{
	private ObjectGroup _target;

	private float _scale;

	private float _oldScale;

	public ScaledState(ObjectGroup stl, float scale, float oldScale)
	{
		SetTarget(stl);
		SetScale(scale);
		SetOldScale(oldScale);
	}

	public void ApplySecondValue()
	{
		// The follow-up calls match ApplyFirstValue, so both directions leave history, preview and
		// slicing in the same updated state.
		this.GetTarget().SetAngle(this.GetOldScale());
		SceneState.undoHistory.AddChangedObject(this.GetTarget());
		SceneState.undoHistory.UpdateChangedObject(this.GetTarget());
		SceneState.RefreshPreview();
		SceneState.RefreshSlicing();
	}

	public void ApplyFirstValue()
	{
		this.GetTarget().SetAngle(this.GetScale());
		SceneState.undoHistory.AddChangedObject(this.GetTarget());
		SceneState.undoHistory.UpdateChangedObject(this.GetTarget());
		SceneState.RefreshPreview();
		SceneState.RefreshSlicing();
	}

	public void Reset()
	{
		ApplySecondValue();
	}

	public string Describe()
	{
		float oldScale = this.GetOldScale();
		// The text shows the old value: label "Part" with old value 1.5 gives "Change Scale Part
		// to 1.5", formatted by float.ToString in the current culture.
		return "Change Scale " + this.GetTarget().Label + " to " + oldScale.ToString();
	}
	public ObjectGroup GetTarget()
	{
		return _target;
	}
	public void SetTarget(ObjectGroup stl)
	{
		_target = stl;
	}
	private float GetScale()
	{
		return _scale;
	}
	private void SetScale(float scale)
	{
		_scale = scale;
	}
	private float GetOldScale()
	{
		return _oldScale;
	}
	private void SetOldScale(float oldScale)
	{
		_oldScale = oldScale;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ApplySecondValue();

    void ICommandTarget.UpdateReverse() => ApplyFirstValue();

    void ICommandTarget.Shutdown() => Reset();

    string ICommandTarget.DescribeAll() => Describe();
}
