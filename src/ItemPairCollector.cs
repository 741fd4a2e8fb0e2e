/*
 * Returns two bounding boxes: the first mesh's transformed bounds, and a copy grown to cover every
 * non-special child. Support lattices add their own bounds, and other children add their meshes.
 */
using System;
using FCore.objects;

internal sealed class ItemPairCollector : IStlSplitter
{
    public Tuple<BoundingBox2, BoundingBox2> Split(
        ObjectGroup mesh)
    {
        var bN = mesh.GetMeshes()[0].GetTransformedBounds(null);
        // The copy lets bN stay unchanged while bX grows.
        var bX = bN.Copy();

        foreach (AttachedObjectGroup item in mesh.GetChildren())
        {
            if (item.IsSpecialKind())
                continue;

            if (item is SupportLattice geometry)
            {
                var box = geometry.GetBounds();
                // Lattices without bounds are skipped.
                if (box != null)
                    bX.Include(box);
            }
            else foreach (MeshModel shape in item.GetMeshes())
            {
                var box = shape.GetTransformedBounds(null);
                bX.Include(box);
            }
        }

        return new Tuple<BoundingBox2, BoundingBox2>(bN, bX);
    }
}
