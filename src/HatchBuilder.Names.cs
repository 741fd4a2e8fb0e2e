using System.Collections.Generic;

/// <summary>HatchBuilder under the names its callers use.</summary>
internal sealed partial class HatchBuilder
{
    /// <summary>The cap triangles filling the outlines (holes included) at the height; root flips them to face down.</summary>
    public static List<Triangle> BuildCapTriangles(List<List<Vector2>> outlines, float height, bool root) => BuildSegmentsFromGroups(outlines, height, root);

    public static List<Triangle> BuildCaps(List<List<Vector2>> outlines, float height, bool flip) => BuildSegmentsFromGroups(outlines, height, flip);

    /// <summary>The wall triangles joining the first outline at its height to the second at its height.</summary>
    public static List<Triangle> BuildWallTriangles(List<Vector2> first, List<Vector2> second, float firstHeight, float secondHeight, bool connectOuterPoints) => BuildJoinedSegments(first, second, firstHeight, secondHeight, connectOuterPoints);
}
