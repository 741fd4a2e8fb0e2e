/*
 * Builds a 3D grid of line segments that fill an axis-aligned box. There is one family of lines
 * along each of X, Y and Z. Matching StartPoints and EndPoints entries, at the same index, form
 * one segment. TransformPoints can then move the whole grid through a matrix.
 */
using System.Collections.Generic;

internal sealed class LineGridBuilder {
    public List<Vector3> StartPoints, EndPoints;
    private Vector3 minCorner, maxCorner;
    private float spacing;
    /// <summary>
    /// Lines are generated at once. The step is expected to be positive, or the loops never
    /// advance.
    /// </summary>
    public LineGridBuilder(Vector3 min, Vector3 max, float step) {
        minCorner = min;
        maxCorner = max;
        spacing = step;
        StartPoints = new List<Vector3>();
        EndPoints = new List<Vector3>();
        BuildLines();
    }
    private void BuildLines() {
        // Each line's grid coordinates sit half a step inside the box, and the line reaches half a
        // step past each end. For example, minY 0, maxY 10 and step 2 give y = 1, 3, 5, 7; y = 9
        // fails the test 9 < 9. The X-direction lines then run from minX - 1 to maxX + 1.
        for (float y = minCorner.Y + spacing / 2; y < maxCorner.Y - spacing / 2; y += spacing) {
            for (float z = minCorner.Z + spacing / 2; z < maxCorner.Z - spacing / 2; z += spacing) {
                Vector3 start = new Vector3(minCorner.X - spacing / 2, y, z);
                Vector3 end = new Vector3(maxCorner.X + spacing / 2, y, z);
                StartPoints.Add(start);
                EndPoints.Add(end);
            }
        }
        for (float x = minCorner.X + spacing / 2; x < maxCorner.X - spacing / 2; x += spacing) {
            for (float z = minCorner.Z + spacing / 2; z < maxCorner.Z - spacing / 2; z += spacing) {
                Vector3 start = new Vector3(x, minCorner.Y - spacing / 2, z);
                Vector3 end = new Vector3(x, maxCorner.Y + spacing / 2, z);
                StartPoints.Add(start);
                EndPoints.Add(end);
            }
        }
        for (float x = minCorner.X + spacing / 2; x < maxCorner.X - spacing / 2; x += spacing) {
            for (float y = minCorner.Y + spacing / 2; y < maxCorner.Y - spacing / 2; y += spacing) {
                Vector3 start = new Vector3(x, y, minCorner.Z - spacing / 2);
                Vector3 end = new Vector3(x, y, maxCorner.Z + spacing / 2);
                StartPoints.Add(start);
                EndPoints.Add(end);
            }
        }
    }
    /// <summary>
    /// Both lists are replaced in place, index by index, so start and end stay paired.
    /// </summary>
    public void TransformPoints(Matrix4 matrix) {
        for (int i = 0; i < StartPoints.Count; i++) {
            StartPoints[i] = Vector3.Rotate(StartPoints[i], matrix);
            EndPoints[i] = Vector3.Rotate(EndPoints[i], matrix);
        }
    }
}
