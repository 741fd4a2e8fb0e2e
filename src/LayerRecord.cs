/*
 * Exposes one layer's index and height to expression evaluation as extra variables.
 */
using System.Collections.Generic;

[LocalizedName("Layer")]
internal sealed class LayerRecord : IExtraVariableProvider
{
    private int layerIndex;

    private float layerHeight;

    public LayerRecord(int layerIndex, float layerHeight)
    {
        this.layerIndex = layerIndex;
        this.layerHeight = layerHeight;
    }

    public List<Expression> GetExtraVariables()
    {
        // Each call builds a new list: the index as an integer item, the height as a float item.
        List<Expression> list = new List<Expression>();
        list.Add(new IntSettingItem(EncodedStringTable.LookupString(-2032632049), this.layerIndex));
        list.Add(new FloatItem(EncodedStringTable.LookupString(-2032632035), this.layerHeight));
        return list;
    }
}
