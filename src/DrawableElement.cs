/*
 * Holds a drawable element's identity, name, active flag, layer index and colour, saves and loads
 * them as a fixed sequence of five values, and gives subclasses virtual hooks for cloning,
 * overlays and drawing. The drawing calls chain UpdateMesh to Draw to Render to UpdateBuffer,
 * which is empty here, so overriding any link replaces everything after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FCriticalFeature)]
public partial class DrawableElement : IModelProvider, IDisposable
{
	private Guid itemId;

	private string itemName;

	private bool isActive;

	private uint layerIndex;

	private SKColor color;

	private bool isLocked;

	public RenderContext Style;

	public DrawableElement(uint layerIndex, string name, SKColor color, RenderContext style)
	{
		// Every new instance gets a fresh Guid, so two elements built with the same arguments
		// still differ by ItemId.
		Style = style;
		SetIsActive(true);
		SetItemName(name);
		SetItemId(Guid.NewGuid());
		SetColor(color);
		SetLayerIndex(layerIndex);
	}

	public Guid GetItemId()
	{
		return itemId;
	}

	public void SetItemId(Guid id)
	{
		itemId = id;
	}

	public string GetItemName()
	{
		return itemName;
	}

	public void SetItemName(string name)
	{
		itemName = name;
	}

	public bool GetIsActive()
	{
		return isActive;
	}

	public void SetIsActive(bool active)
	{
		isActive = active;
	}

	public uint GetLayerIndex()
	{
		return layerIndex;
	}

	public void SetLayerIndex(uint index)
	{
		layerIndex = index;
	}

	public SKColor GetColor()
	{
		return color;
	}

	public void SetColor(SKColor value)
	{
		color = value;
	}

	/// <summary>
	/// Written into the header by LoadModel and has to equal the number of Assign calls that follow
	/// it.
	/// </summary>
	public short PropertyCount => 5;

	/// <summary>
	/// The lock flag and Style are not written, so they are not restored by ReadModel.
	/// </summary>
	public void LoadModel(IValueSetter setter)
	{
		SerializationHelper.WriteHeader(setter, PropertyCount);
		setter.Assign(GetItemId());
		setter.Assign(GetItemName());
		setter.Assign(GetIsActive());
		setter.Assign(GetLayerIndex());
		setter.Assign(GetColor());
	}

	/// <summary>
	/// Reads in exactly LoadModel's order (Guid, string, bool, uint, SKColor); reordering either
	/// method shifts every later value.
	/// </summary>
	public void ReadModel(IValueReader reader)
	{
		SerializationHelper.ReadHeader(reader);
		SetItemId(reader.ReadGuid());
		SetItemName(reader.ReadString());
		SetIsActive(reader.ReadBool());
		SetLayerIndex(reader.ReadUInt());
		SetColor(reader.ReadSkColor());
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool locked)
	{
		isLocked = locked;
	}

	public virtual DrawableElement CloneWithStyle(RenderContext style)
	{
		// MemberwiseClone copies fields shallowly, so the clone keeps the original's ItemId and
		// gets only a new layer index and Style.
		DrawableElement clone = (DrawableElement)MemberwiseClone();
		clone.ResetLayerIndex();
		clone.Style = style;
		return clone;
	}

	public virtual bool MatchesLayerIndex(uint index)
	{
		return index == GetLayerIndex();
	}

	public virtual void ResetLayerIndex()
	{
		SetLayerIndex(AppSettings.GetDefaultLayerIndex(1));
	}

	public virtual void DrawOverlay(Mesh mesh, List<IIdentifiedItem> items, bool highlight, float scale, float offset, float[] matrix)
	{
	}

	public virtual void SetStyle(RenderContext style)
	{
		Style = style;
	}

	public virtual int RemoveMatchingItems(List<IIdentifiedItem> items)
	{
		// Matches are copied out first so that items is not changed while Where is still
		// enumerating it; if two of three entries carry this ItemId, both go and 2 is returned.
		List<IIdentifiedItem> list = items.Where(HasMatchingId).ToList();
		foreach (IIdentifiedItem item in list)
		{
			items.Remove(item);
		}
		return list.Count;
	}

	// The drawing step under the names the elements override, each element one of them.
	public virtual void UpdateMesh(Mesh mesh)
	{
		Draw(mesh);
	}

	public virtual void Draw(Mesh mesh)
	{
		Render(mesh);
	}

	public virtual void Render(Mesh mesh)
	{
		UpdateBuffer(mesh);
	}

	public virtual void UpdateBuffer(Mesh mesh)
	{
	}

	public virtual void Dispose()
	{
	}

	private bool HasMatchingId(IIdentifiedItem item)
	{
		return item.ItemId == GetItemId();
	}
}
