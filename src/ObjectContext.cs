/*
 * Holds four references passed to the constructor: an object group, an attached group, a vector
 * and an optional mesh, which defaults to null.
 */
using FCore.objects;

internal sealed class ObjectContext : ObjectBase
{
    public ObjectGroup Style;

    public AttachedObjectGroup Position;

    public Vector33 Geometry;

    public MeshModel Extra;

    public ObjectContext(ObjectGroup gcode, AttachedObjectGroup layers, Vector33 conf, MeshModel dim = null)
    {
        Position = layers;
        Style = gcode;
        Geometry = conf;
        Extra = dim;
    }
}
