/*
 * Holds per-layer print settings, serialized to JSON under "paras", with "count" computed from
 * that array rather than stored.
 */
namespace FCore.fjobV2.fpixeljob.fjobsinglefile.anycubiczip;

using FCore.pelleria;
using System.Text.Json.Serialization;

[Serializable]
internal sealed class LayersControllerManifest
{
    #region ATTRIBUTES, PROPERTIES

    [JsonPropertyName("count")]
    public int            Count => Layers.Length;

    [JsonPropertyName("paras")]
    public LayerSettings[] Layers { get; set; } = [];

    #endregion

    #region CONSTRUCTORS

    public LayersControllerManifest()
    {
    }

    public LayersControllerManifest( Machine p_Machine, PrintProfile p_PrintProfile, int p_nLayers )
    {
        // A negative layer count throws here, and zero yields an empty array.
        Layers = new LayerSettings[p_nLayers];

        for( int i = 0; i < p_nLayers; i++ )
        {
            Layers[i] =  new LayerSettings( p_Machine, p_PrintProfile, i ); 
        }
    }
    #endregion
}
