/*
 * Turns each triangle of a mesh into a closed slab of the given thickness. Every triangle is
 * offset half the thickness each way along its normalized face normal. Each triangle then emits a
 * top face, a reversed bottom face and six side triangles, 24 vertices in all. A new mesh in the
 * source color is built from this triangle soup.
 */
using System.Collections.Generic;

internal sealed class ThickenedMeshBuilder
{
  public static MeshModel BuildThickenedMesh(MeshModel model, float thickness)
  {
       List<Vector33> list = new List<Vector33>();
       {
            Vector33[] top, bottom, vertices;
            Vector33 normal;

            int index = 0;
            while (index < model.GetTriangles().Length)
            {
                 vertices = model.GetTriangleVertices(index);
                 normal = model.GetFaceNormal(index).Normalized();
                 top = new Vector33[]
                 {
                      vertices[0] + 0.5f * thickness * normal,
                      vertices[1] + 0.5f * thickness * normal,
                      vertices[2] + 0.5f * thickness * normal
                 };
                 list.Add(new Vector33(top[0]));
                 list.Add(new Vector33(top[1]));
                 list.Add(new Vector33(top[2]));
                 // Vertices 1 and 2 are swapped, so the bottom face winds in the opposite
                 // direction to the top.
                 bottom = new Vector33[]
                 {
                      vertices[0] - 0.5f * thickness * normal,
                      vertices[2] - 0.5f * thickness * normal,
                      vertices[1] - 0.5f * thickness * normal
                 };
                 list.Add(new Vector33(bottom[0]));
                 list.Add(new Vector33(bottom[1]));
                 list.Add(new Vector33(bottom[2]));
                 // The six triangles that follow close the three side walls, two per edge, between
                 // the top and bottom copies.
                 list.Add(new Vector33(top[1]));
                 list.Add(new Vector33(bottom[1]));
                 list.Add(new Vector33(top[2]));
                 list.Add(new Vector33(top[1]));
                 list.Add(new Vector33(bottom[2]));
                 list.Add(new Vector33(bottom[1]));
                 list.Add(new Vector33(top[0]));
                 list.Add(new Vector33(bottom[2]));
                 list.Add(new Vector33(top[1]));
                 list.Add(new Vector33(top[0]));
                 list.Add(new Vector33(bottom[0]));
                 list.Add(new Vector33(bottom[2]));
                 list.Add(new Vector33(bottom[0]));
                 list.Add(new Vector33(top[2]));
                 list.Add(new Vector33(bottom[1]));
                 list.Add(new Vector33(bottom[0]));
                 list.Add(new Vector33(top[0]));
                 list.Add(new Vector33(top[2]));
                 index++;
            }
       }

       MeshModel mesh = new MeshModel(model.GetColor());
       // Three vertices make one triangle, so 10 input triangles give 240 vertices and 80
       // triangles.
       mesh.SetTriangles(new Triangle2[list.Count / 3]);
       mesh.BuildFromTriangleSoup(list.ToArray(), 30, 30, true, null);
       // Normals are recomputed from the new geometry rather than copied from the source faces.
       mesh.RecalcTriangleNormals();
       mesh.FinishBuild(60, 35, true);
       
       return mesh;
  }
}

/// <summary>
/// Draws an icon of a rectangle in the contrast color with three red dots on it.
/// </summary>
internal sealed class RedDotsIcon : IconDrawer
{
     protected override void OnPaintContent()
     {
          DrawRectangle(0f, 0f, 0.9f, 0.9f, GetContrastColor(), true, 1f);
          DrawDot(new SkiaSharp.SKPoint(0.3f, 0.3f), 0.2f, SkiaSharp.SKColors.Red, false);
          DrawDot(new SkiaSharp.SKPoint(0.7f, 0.4f), 0.2f, SkiaSharp.SKColors.Red, false);
          DrawDot(new SkiaSharp.SKPoint(0.5f, 0.7f), 0.2f, SkiaSharp.SKColors.Red, false);
     }
}
