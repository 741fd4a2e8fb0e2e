using System;
using FCore.objects;

internal sealed class BoundsPairCalculator : IMeshSplitter
{
	/// <summary>
	/// Needs at least one child. Item1 holds the first child's bounds; Item2 also encloses every
	/// mesh of the incompatible children.
	/// </summary>
	public Tuple<BoundingBox, BoundingBox> SplitMesh(RenderContext context)
	{
		BoundingBox primary = context.GetMeshes()[0].ComputeBounds(default(Matrix4?));
		BoundingBox combined = primary.Clone();
		foreach (ChildItem child in context.GetChildren())
		{
			if (!child.IsCompatible())
			{
				foreach (Mesh mesh in child.GetChildren())
				{
					BoundingBox bounds = mesh.ComputeBounds(default(Matrix4?));
					combined.Encapsulate(bounds);
				}
			}
		}
		return new Tuple<BoundingBox, BoundingBox>(primary, combined);
	}
}
