/*
 * Undoable command that recomputes a model's layout from stored weight, origin flag, top, right,
 * bottom and optional indices. Execute keeps the SupportItem that ComputeLayout returns, and Undo
 * hands it back to ApplyLayout, so Undo needs an Execute before it; Redo simply recomputes. Both
 * paths then reset triangulation, record the model in the undo history and refresh preview and
 * slicing.
 */
using System;
using System.Collections.Generic;
using FCore.objects;

internal sealed class PlacementCommand : CreationTimestamp, ICommandTarget
{
	private ObjectGroup model;
	private float weight;
	private Boolean origin;
	private float top;
	private float right;
	private float bottom;
	private SupportItem layout;
	private List<int> indices;

	public PlacementCommand(ObjectGroup a, float w, Boolean o, float t, float r, float x, List<int> h=null)
	{
		SetModel(a);
		SetWeight(w);
		SetOrigin(o);
		SetTop(t);
		SetRight(r);
		SetBottom(x);
		indices=h;
	}

	private ObjectGroup GetModel()
	{
		return model;
	}

	private void SetModel(ObjectGroup value)
	{
		model = value;
	}

	private float GetWeight()
	{
		return weight;
	}

	private void SetWeight(float value)
	{
		weight = value;
	}

	private Boolean GetOrigin()
	{
		return origin;
	}

	private void SetOrigin(Boolean value)
	{
		origin = value;
	}

	private float GetTop()
	{
		return top;
	}

	private void SetTop(float value)
	{
		top = value;
	}

	private float GetRight()
	{
		return right;
	}

	private void SetRight(float value)
	{
		right = value;
	}

	private float GetBottom()
	{
		return bottom;
	}

	private void SetBottom(float value)
	{
		bottom = value;
	}

	public void Execute()
	{
		layout = GetModel().ComputeLayout(GetWeight(), GetOrigin(), GetTop(), GetRight(), GetBottom(), indices);
		GetModel().ResetTriangulation(false);
		// The model is added, then updated, in the undo history before preview and slicing are
		// refreshed; Undo repeats the same steps in the same order.
		SceneState.undoHistory.AddChangedObject(GetModel());
		SceneState.undoHistory.UpdateChangedObject(GetModel());
		SceneState.RefreshPreview();
		SceneState.RefreshSlicing();
	}

	public void Undo()
	{
		GetModel().ApplyLayout(layout);
		GetModel().ResetTriangulation(false);
		SceneState.undoHistory.AddChangedObject(GetModel());
		SceneState.undoHistory.UpdateChangedObject(GetModel());
		SceneState.RefreshPreview();
		SceneState.RefreshSlicing();
	}

	public void Redo() {
        Execute();
    }

	public String Describe()
	{
		String prefix = "Origin: ";
		float value = GetWeight();
		// Example: weight 2.5 and label Cube give "Origin: 2.5 x Cube"; the number is formatted
		// with the current culture.
		return prefix + value.ToString() + " x " + GetModel().Label;
	}

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Execute();

    void ICommandTarget.UpdateReverse() => Undo();

    void ICommandTarget.Shutdown() => Redo();

    string ICommandTarget.DescribeAll() => Describe();
}
