/*
 * JSON manifest of per-layer settings. The paras array holds one LayerSettings per layer, and
 * count is read from the array's length, not stored separately.
 */
using System;
using System.Text.Json.Serialization;
namespace FCore.fjobV2.fpixeljob.fjobsinglefile.anycubiczip;

[Serializable]
internal sealed class LayersControllerManifest
{
	/// <summary>
	/// Starts as an empty array, so a parameterless instance reports a count of 0.
	/// </summary>
	private LayerSettings[] _paras = Array.Empty<LayerSettings>();

	[JsonPropertyName("count")]
	public int Count
	{
		get
		{
			return Parameters.Length;
		}
	}

	[JsonPropertyName("paras")]
	public LayerSettings[] Parameters
	{
		get
		{
			return _paras;
		}
		set
		{
			_paras = value;
		}
	}

	public LayersControllerManifest()
	{
	}

	public LayersControllerManifest(FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, int layerCount)
	{
		Parameters = new LayerSettings[layerCount];
		for (int i = 0; i < layerCount; i++)
		{
			// The layer index is passed in so each entry is built for its own layer, and a
			// layerCount of 0 leaves an empty array.
			Parameters[i] = new LayerSettings(machine, profile, i);
		}
	}
}
