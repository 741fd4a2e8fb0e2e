/*
 * Holds one layer of a build: its zero-based index, one-based number, centre height, thickness,
 * exposure time, optional filename and a list of chunks. ItemName attributes give each value a
 * name, and the derived heights, microns and seconds are computed on every read rather than
 * stored. ExpandFilenamePattern turns a filename pattern into a concrete name by replacing tokens
 * with this layer's numbers, the current date and time, the job's layer count and the first
 * sliceable part's label. Subclasses must supply Dispose and GetEstimatedSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[LocalizedName("Layers")]
public abstract partial class BuildLayer : IDisposable, IExtraVariableProvider
{
	private Guid layerId;

	private int layerIndex;

	/// <summary>
	/// Set to index plus one by the constructor, but stored separately, so later changes to
	/// LayerIndex do not update it.
	/// </summary>
	private int layerNumber;

	/// <summary>
	/// Taken as the layer's centre height, since ZTop and ZBottom lie half a thickness above and
	/// below it.
	/// </summary>
	private float zPositionMm;

	private float thicknessMm;

	private float exposureTimeMs;

	private string filename;

	private List<Chunk> items;

	public Guid GetLayerId()
	{
		return layerId;
	}

	public void SetLayerId(Guid id)
	{
		layerId = id;
	}

	[ItemName("LayerNrZeroBased")]
	public int LayerIndex
	{
		get
		{
			return layerIndex;
		}
		set
		{
			layerIndex = value;
		}
	}

	[ItemName("LayerNrOneBased")]
	public int LayerNumber
	{
		get
		{
			return layerNumber;
		}
		set
		{
			layerNumber = value;
		}
	}

	[ItemName("zMm")]
	public float ZPositionMm
	{
		get
		{
			return zPositionMm;
		}
		set
		{
			zPositionMm = value;
		}
	}

	[ItemName("tMm")]
	public float ThicknessMm
	{
		get
		{
			return thicknessMm;
		}
		set
		{
			thicknessMm = value;
		}
	}

	/// <summary>
	/// Example: z 1.0 mm with thickness 0.05 mm gives a top of 1.025 mm.
	/// </summary>
	[ItemName("zMmTop")]
	public float ZTop
	{
		get
		{
			return ZPositionMm + 0.5f * ThicknessMm;
		}
	}

	/// <summary>
	/// Example: z 1.0 mm with thickness 0.05 mm gives a bottom of 0.975 mm.
	/// </summary>
	[ItemName("zMmBottom")]
	public float ZBottom
	{
		get
		{
			return ZPositionMm - 0.5f * ThicknessMm;
		}
	}

	/// <summary>
	/// Example: 0.05 mm becomes 50 microns.
	/// </summary>
	[ItemName("tMicron")]
	public float ThicknessMicrons
	{
		get
		{
			return ThicknessMm * 1000f;
		}
	}

	[ItemName("ExposureTimeMs")]
	public float ExposureTimeMs
	{
		get
		{
			return exposureTimeMs;
		}
		set
		{
			exposureTimeMs = value;
		}
	}

	/// <summary>
	/// Example: 2500 ms becomes 2.5 seconds.
	/// </summary>
	[ItemName("ExposureTimeSeconds")]
	public float ExposureTimeSeconds
	{
		get
		{
			return ExposureTimeMs / 1000f;
		}
	}

	[ItemName("Filename")]
	public string Filename
	{
		get
		{
			return filename;
		}
		set
		{
			filename = value;
		}
	}

	public List<Chunk> GetItems()
	{
		return items;
	}

	public void SetItems(List<Chunk> value)
	{
		items = value;
	}

	public void AssignItems(List<Chunk> value)
	{
		SetItems(value);
	}

	/// <summary>
	/// Each Replace runs on the output of the previous one, so the order of these lines decides the
	/// result whenever one token's text occurs inside another token. The job parameter is
	/// dereferenced for LayerCount.
	/// </summary>
	public virtual string ExpandFilenamePattern(string pattern, PrintJob job)
	{
		int num = LayerIndex;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468424), num.ToString());
		num = LayerNumber;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468457), num.ToString());
		num = LayerIndex;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468357), num.ToString(EncodedStringTable.LookupString(-2032468395)));
		num = LayerNumber;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468306), num.ToString(EncodedStringTable.LookupString(-2032468395)));
		num = LayerIndex;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468299), num.ToString(EncodedStringTable.LookupString(-2032468332)));
		num = LayerNumber;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468243), num.ToString(EncodedStringTable.LookupString(-2032468332)));
		float num4 = ThicknessMicrons;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468231), num4.ToString(EncodedStringTable.LookupString(-2032503058)));
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468283), DateTime.Now.Date.ToString(EncodedStringTable.LookupString(-2032513498)));
		// Colons produced by the time format are turned into dashes after formatting.
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468262), DateTime.Now.ToString(EncodedStringTable.LookupString(-2032468689)).Replace(':', '-'));
		num = job.LayerCount;
		pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468675), num.ToString());
		List<ObjectGroup> list = SceneState.GetSliceableParts(true);
		// With no sliceable parts, the part-label token is left in the pattern unchanged.
		if (list.Count > 0)
		{
			// Uses the first part's label with two substrings removed.
			pattern = pattern.Replace(EncodedStringTable.LookupString(-2032468727), list.First().Label.Replace(EncodedStringTable.LookupString(-2032513124), string.Empty).Replace(EncodedStringTable.LookupString(-2032513257), string.Empty));
		}
		return pattern;
	}

	/// <summary>
	/// A null or empty Filename falls back to localized text, a separator and LayerIndex, so layer
	/// 3 gets a name ending in "3".
	/// </summary>
	public virtual string GetFilenameOrDefault()
	{
		if (!string.IsNullOrEmpty(Filename))
		{
			return Filename;
		}
		string text = LocalizedStrings.LocalizedText0933();
		string text2 = EncodedStringTable.LookupString(-2032513257);
		int num = LayerIndex;
		return text + text2 + num.ToString();
	}

	public void Touch()
	{
	}

	/// <summary>
	/// Returns a new empty list on every call.
	/// </summary>
	public List<Expression> GetExtraVariables()
	{
		return new List<Expression>();
	}

	public static List<Expression> CreateEmptyBrcList()
	{
		return new List<Expression>();
	}

	public abstract void Dispose();

	/// <summary>
	/// Every layer receives a fresh Guid, and LayerNumber is derived once here, so index 0 gives
	/// number 1.
	/// </summary>
	public BuildLayer(int layerNrZeroBased, float zMm, float thicknessMm, string filename = null)
	{
		SetLayerId(Guid.NewGuid());
		LayerIndex = layerNrZeroBased;
		LayerNumber = LayerIndex + 1;
		ZPositionMm = zMm;
		ThicknessMm = thicknessMm;
		Filename = filename;
	}

	public abstract long GetEstimatedSize();
}
