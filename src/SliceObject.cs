/*
 * Scene object for a slice-file display. It holds display names, layer margins and an offset
 * behind plain accessors, renders its meshes only when visible, and takes its bounds from the
 * first mesh. Serialization defers to the base unless SerializationHelper.SuppressBase is set, and
 * adds no properties of its own. ApplyMatrix transforms only the stored bounds, not the meshes.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[FileType(FCore.io.FTypes.FSlcFileDisplay)]
internal sealed class SliceObject : ObjectGroup, ISerializableSettings
{
	private List<string> displayNames;
	private List<Margins> layers;
	private float offset;

	public SliceObject(string o8) : base(o8)
	{
		SetDisplayNames(new List<string>());
		SetLayers(new List<Margins>());
		SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
		SetAlignment(DisplayLayer.SliceContours);
	}

	public List<string> GetDisplayNames()
	{
		return displayNames;
	}

	public void SetDisplayNames(List<string> o)
	{
		displayNames = o;
	}

	public List<Margins> GetLayers()
	{
		return layers;
	}

	public void SetLayers(List<Margins> o)
	{
		layers = o;
	}

	public float GetOffset()
	{
		return offset;
	}

	public void SetOffset(float o)
	{
		offset = o;
	}

	/// <summary>
	/// Zero properties are reported, so ApplyDepth records no fields for this class.
	/// </summary>
	public short PropertyCount => 0;

	public void Serialize(SettingsWriter c)
	{
		if (!SerializationHelper.SuppressBase)
		{
			base.Serialize(c);
		}

		SerializationHelper.ApplyDepth(c, PropertyCount);
	}

	public void Deserialize(IValueReader a)
	{
		if (!SerializationHelper.SuppressBase)
		{
			base.Deserialize(a);
		}

		SerializationHelper.LoadDepth(a);
	}

	public override Vector33 GetCenter()
	{
		return GetPrimaryBounds().Center();
	}

	public override void ResetDisplay()
	{
		// The box is built from the first mesh's bounds; First throws when there are no meshes.
		var meshBoundingBox = new BoundingBox2(GetMeshes().First().GetBounds().GetMin(), GetMeshes().First().GetBounds().GetMax());

		GetMeshes().First().GetRenderTransform(false);
		// The box is moved into render space using the first mesh's render transform.
		meshBoundingBox.Transform(GetMeshes().First().GetRenderTransform(false));

		SetPrimaryBounds(meshBoundingBox);
		// The secondary bounds get a clone because ApplyMatrix transforms both, and a shared box
		// would be transformed twice.
		SetSecondaryBounds(meshBoundingBox.Clone());
	}

	public override void ApplyMatrix(Matrix42 a)
	{
		GetPrimaryBounds().Transform(a);
		GetSecondaryBounds().Transform(a);
	}

	public override void Render()
	{
		if (IsVisible)
		{
			foreach (MeshModel o in GetMeshes())
			{
				o.Render(default(DrawOptions?), null);
			}
		}
	}
}
