using SkiaSharp;

/// <summary>
/// Tube mesh of a hollow support node: a ring of the inner and outer diameter, height high,
/// centred on the given point; the top and bottom annuli are left open when asked.
/// </summary>
internal sealed class blc : Mesh
{
    private const int Segments = 24;

    public blc(SKColor color, Vector3 center, float innerDiameter, float outerDiameter, float height, bool topOpened = false, bool bottomOpened = false)
        : base(AppSettings.ReserveNextId(Segments * 8), color)
    {
        float outer = System.Math.Max(System.Math.Max(outerDiameter, innerDiameter), 0.001f) / 2f;
        float inner = System.Math.Max(System.Math.Min(outerDiameter, innerDiameter), 0f) / 2f;
        float z0 = center.Z - height / 2f;
        float z1 = center.Z + height / 2f;
        SupportMeshBuilder b = new SupportMeshBuilder();
        for (int s = 0; s < Segments; s++)
        {
            double a = 2 * System.Math.PI * s / Segments;
            float c = (float)System.Math.Cos(a), sn = (float)System.Math.Sin(a);
            b.Add(center.X + c * outer, center.Y + sn * outer, z0); // 4s
            b.Add(center.X + c * outer, center.Y + sn * outer, z1); // 4s+1
            b.Add(center.X + c * inner, center.Y + sn * inner, z0); // 4s+2
            b.Add(center.X + c * inner, center.Y + sn * inner, z1); // 4s+3
        }
        for (int s = 0; s < Segments; s++)
        {
            int i = 4 * s, j = 4 * ((s + 1) % Segments);
            b.Quad(i, j, j + 1, i + 1);             // outer wall
            if (inner > 0f)
            {
                b.Quad(i + 2, i + 3, j + 3, j + 2); // inner wall
            }
            if (!topOpened)
            {
                b.Quad(i + 1, j + 1, j + 3, i + 3);
            }
            if (!bottomOpened)
            {
                b.Quad(i, i + 2, j + 2, j);
            }
        }
        b.ApplyTo(this);
    }

    public void srx(float sx, float sy, float sz, Vector3 pivot)
    {
        SupportMeshBuilder.Scale(this, sx, sy, sz, pivot);
    }
}
