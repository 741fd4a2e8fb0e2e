/*
 * Pickable helper marker drawn as a sphere at Position, scaled by scale, optionally tied to an
 * ObjectGroup and a group id. Picking uses a range of ids that starts at the pick mask and is as
 * long as the sphere's triangle count. The range is only valid while the pick flags match the
 * current render generation.
 */
using System;
using FCore.objects;
using SkiaSharp;

internal sealed class HelperTip : IPickable
{
	public Guid? GroupId;

	public ObjectGroup Target;

	private float scale;

	private uint pickMask;

	private uint pickFlags;

	public Vector33 Position = Vector33.Zero;

	public Vector33 Alignment = Vector33.Zero;

	private string label = string.Empty;

	public HelperTip(ObjectGroup target, Vector33 position, Vector33 alignment, string label = null, Guid? groupId = null, float scale = 0.5f)
	{
		Target = target;
		Position = position;
		Alignment = alignment;
		SetLabel(label);
		GroupId = groupId;
		// The scale defaults to 0.5. The parameterless constructor leaves it at 0 and the label
		// empty.
		SetScale(scale);
	}

	public HelperTip(Vector33 position, float scale)
	{
		Position = position;
		SetScale(scale);
	}

	public HelperTip()
	{
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public float GetScale()
	{
		return scale;
	}

	public void SetScale(float value)
	{
		scale = value;
	}

	public void DrawHelper()
	{
		Drawing2.HelperSphere.DrawMesh(Position, GetScale(), SceneState.GetSettings().HelperTipColor);
	}

	public uint GetPickMask()
	{
		return pickMask;
	}

	public void SetPickMask(uint value)
	{
		pickMask = value;
	}

	public uint GetPickFlags()
	{
		return pickFlags;
	}

	public void SetPickFlags(uint value)
	{
		pickFlags = value;
	}

	public bool HasPick(uint pick)
	{
		if (pick < GetPickMask())
		{
			return false;
		}
		// The uint plus int sum is computed as a long, so it cannot wrap. For example, with mask
		// 100 and a sphere of 80 triangles, ids 100 to 179 match.
		if (pick >= GetPickMask() + GetPickId())
		{
			return false;
		}
		// Also requires the pick flags to equal the current RenderTarget.generation.
		return GetPickFlags() == RenderTarget.generation;
	}

	public int GetPickId()
	{
		return Drawing2.HelperSphere.TriangleCount();
	}

	public void ClearPick()
	{
		((IPickable)this).SetPick();
		// Draws the sphere in gray with the pick mask as its flags, so its triangles carry the ids
		// that HasPick tests.
		Drawing2.HelperSphere.DrawMeshWithFlags(Position, GetScale(), SKColors.Gray, GetPickMask());
	}
}
