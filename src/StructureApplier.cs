/*
 * Swaps the layer maps of a structure's first mesh, a CurveGroup, for a preview and puts them back
 * afterwards. Apply saves the current layers as the primary map and installs the secondary ones;
 * Stop restores the saved primary map. Both then recompute bounds and call Finish.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class StructureApplier : BindingBase, IControlHandle
{
	private RenderContext structure;

	private SortedDictionary<float, List<Vector2[]>>? primarySegments;

	private SortedDictionary<float, List<Vector2[]>>? secondarySegments;

	public StructureApplier(RenderContext context, SortedDictionary<float, List<Vector2[]>> segments)
	{
		SetStructure(context);
		SetSecondarySegments(segments);
	}

	public RenderContext GetStructure()
	{
		return structure;
	}

	public void SetStructure(RenderContext value)
	{
		structure = value;
	}

	public SortedDictionary<float, List<Vector2[]>> GetPrimarySegments()
	{
		return primarySegments;
	}

	public void SetPrimarySegments(SortedDictionary<float, List<Vector2[]>> value)
	{
		primarySegments = value;
	}

	public SortedDictionary<float, List<Vector2[]>> GetSecondarySegments()
	{
		return secondarySegments;
	}

	public void SetSecondarySegments(SortedDictionary<float, List<Vector2[]>> value)
	{
		secondarySegments = value;
	}

	public void Apply()
	{
		// The first mesh must be a CurveGroup, or the cast throws.
		CurveGroup group = (CurveGroup)GetStructure().GetMeshes().First();
		// Calling Apply twice saves the secondary map as primary, so a later Stop would restore
		// the secondary layers.
		SetPrimarySegments(group.GetLayers());
		group.SetLayers(GetSecondarySegments());
		group.ComputeBounds();
		group.Finish();
	}

	public void Stop()
	{
		CurveGroup group = (CurveGroup)GetStructure().GetMeshes().First();
		// Stop needs an earlier Apply; without one, the primary map is still null when it is
		// passed to SetLayers.
		group.SetLayers(GetPrimarySegments());
		group.ComputeBounds();
		group.Finish();
	}

	/// <summary>
	/// Pause and Start both run Apply, so the secondary layers stay installed.
	/// </summary>
	public void Pause()
	{
		Apply();
	}

	public string GetTitleText()
	{
		string text = ResourceStrings.GetString(1582525428);
		return text + GetStructure().Name;
	}

	public void Start() => Apply();
	public string? Title() => GetTitleText();
}
