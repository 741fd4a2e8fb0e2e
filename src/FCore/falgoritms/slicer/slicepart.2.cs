/*
 * Builds a serializable per-part summary for the slicer from a RenderContext. The constructor
 * copies the context's name and three scalar measures. It takes the min and max corners of two
 * boxes from the context. It then derives a third box by shifting the first one by the negated
 * machine origin read from AppSettings. After construction the properties are plain fields, so
 * setting a world box later does not recompute the machine-origin box.
 */
using System;

using FCore.fjobV2.machineexportfiles.jobxml;
using FCore.objects;

namespace FCore.falgoritms.slicer;

[Serializable]
public sealed class SlicePart
{
	private int id;

	private string name;

	private float volume;

	private float surface;

	private float supportVolume;

	private Vector3 worldBoundingBoxMin;

	private Vector3 worldBoundingBoxMax;

	private Vector3 worldBoundingBoxInclSupportsMin;

	private Vector3 worldBoundingBoxInclSupportsMax;

	private Vector3 machineOriginBoundingBoxMin;

	private Vector3 machineOriginBoundingBoxMax;

	public int Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public float Volume
	{
		get
		{
			return volume;
		}
		set
		{
			volume = value;
		}
	}

	public float Surface
	{
		get
		{
			return surface;
		}
		set
		{
			surface = value;
		}
	}

	public float SupportVolume
	{
		get
		{
			return supportVolume;
		}
		set
		{
			supportVolume = value;
		}
	}

	public Vector3 WorldBoundingBoxMin
	{
		get
		{
			return worldBoundingBoxMin;
		}
		set
		{
			worldBoundingBoxMin = value;
		}
	}

	public Vector3 WorldBoundingBoxMax
	{
		get
		{
			return worldBoundingBoxMax;
		}
		set
		{
			worldBoundingBoxMax = value;
		}
	}

	public Vector3 WorldBoundingBoxInclSupportsMin
	{
		get
		{
			return worldBoundingBoxInclSupportsMin;
		}
		set
		{
			worldBoundingBoxInclSupportsMin = value;
		}
	}

	public Vector3 WorldBoundingBoxInclSupportsMax
	{
		get
		{
			return worldBoundingBoxInclSupportsMax;
		}
		set
		{
			worldBoundingBoxInclSupportsMax = value;
		}
	}

	public Vector3 MachineOriginBoundingBoxMin
	{
		get
		{
			return machineOriginBoundingBoxMin;
		}
		set
		{
			machineOriginBoundingBoxMin = value;
		}
	}

	public Vector3 MachineOriginBoundingBoxMax
	{
		get
		{
			return machineOriginBoundingBoxMax;
		}
		set
		{
			machineOriginBoundingBoxMax = value;
		}
	}

	/// <summary>
	/// The part id comes from the caller, not from the context. Every other value is read from the
	/// context during construction only.
	/// </summary>
	public SlicePart(RenderContext context, int partId)
	{
		Id = partId;
		Name = context.Name;
		Volume = context.GetTotalSize();
		Surface = context.GetTotalHeight();
		SupportVolume = context.GetInkjetSize();
		// GetPrimaryBox is called separately for the min and the max, and each result is wrapped
		// in a new Vector3.
		WorldBoundingBoxMin = new Vector3(context.GetPrimaryBox().GetMin());
		WorldBoundingBoxMax = new Vector3(context.GetPrimaryBox().GetMax());
		WorldBoundingBoxInclSupportsMin = new Vector3(context.GetSecondaryBox().GetMin());
		WorldBoundingBoxInclSupportsMax = new Vector3(context.GetSecondaryBox().GetMax());
		// Offset that places the machine origin at zero in X and Y, leaving Z unchanged. For
		// example, with OriginX 100 and OriginY 50, a world max of (120, 70, 30) becomes (20, 20,
		// 30).
		Vector3 value = new Vector3(-AppSettings.GetMachineSettings().OriginX, -AppSettings.GetMachineSettings().OriginY, 0f);
		// These lines read the world box properties assigned above, so they must stay after those
		// assignments. Only the primary box is shifted; the secondary box gets no machine-origin
		// counterpart.
		MachineOriginBoundingBoxMax = new Vector3(WorldBoundingBoxMax.X + value.X, WorldBoundingBoxMax.Y + value.Y, WorldBoundingBoxMax.Z + value.Z);
		MachineOriginBoundingBoxMin = new Vector3(WorldBoundingBoxMin.X + value.X, WorldBoundingBoxMin.Y + value.Y, WorldBoundingBoxMin.Z + value.Z);
	}
}
