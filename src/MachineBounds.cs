using FCore.pelleria;

/// <summary>
/// The platform sizes of a machine in the vector types of the scene layer (Vector33/BoundingBox2),
/// as SceneState reads them.
/// </summary>
internal static class MachineBounds
{
    /// <summary>The whole platform without margins: centred in X and Y, running from Z 0 to SizeZ.</summary>
    public static BoundingBox2 GetBuildBounds(this Machine machine)
    {
        return new BoundingBox2(new Vector33(-machine.SizeX / 2f, -machine.SizeY / 2f, 0f), new Vector33(machine.SizeX / 2f, machine.SizeY / 2f, machine.SizeZ));
    }

    /// <summary>Half the usable width and depth, and the full height.</summary>
    public static Vector33 GetUsableVolume(this Machine machine)
    {
        return new Vector33(machine.GetUsableWidth() / 2f, machine.GetUsableDepth() / 2f, machine.SizeZ);
    }
}
