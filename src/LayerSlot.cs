/*
 * Pairs a LongPoint layer with its Triangle3 settings; the constructor leaves Index at -1.
 */
using System;

internal sealed partial class LayerSlot
{
    public LongPoint Layer;

    public Triangle3 Settings;

    public int Index = -1;

    public LayerSlot(LongPoint layer, Triangle3 settings)
    {
        this.Layer = layer;
        this.Settings = settings;
    }
}
