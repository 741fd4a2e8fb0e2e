using FCore.mws;
using FCore.mws2d;
using FCore.printers.settings;
using System;

internal sealed partial class PathRenderer : ProcessTaskBase
{
    private Vector33[] positions;

    private Vector33[] secondaryVertices;

    /// <summary>
    /// Uploads nothing unless SetVertexData supplied both arrays first. Positions go to attribute 0
    /// and secondary vertices to attribute 1, three floats each.
    /// </summary>
    public override void Begin()
    {
        if (positions != null && secondaryVertices != null)
        {
            AppStartup.GetThemeManager().__n7572c4dbc52825df2374f713(1, out MainHandle);
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(MainHandle);
            FirstHandle = AppStartup.GetThemeManager().__n1d6053b8bc9b43f0e8d89bf6();
            SecondHandle = AppStartup.GetThemeManager().__n1d6053b8bc9b43f0e8d89bf6();
            AppStartup.GetThemeManager().__nac11e4d0ee32280dbf54668c(BufferTarget.ArrayBuffer, FirstHandle);
            AppStartup.GetThemeManager().__nd9948128d7ac8bbde5e7143b(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector33.dje_zLJUAAX54QD4VWVA_ejd), positions, BufferUsage.StaticDraw);
            AppStartup.GetThemeManager().__n50ead04d3352ff015283913f(0, 3, VertexAttribType.Float, false, Vector33.dje_zLJUAAX54QD4VWVA_ejd, 0);
            AppStartup.GetThemeManager().__nd0dc647dfb441404abc4f433(0);
            AppStartup.GetThemeManager().__nac11e4d0ee32280dbf54668c(BufferTarget.ArrayBuffer, SecondHandle);
            AppStartup.GetThemeManager().__nd9948128d7ac8bbde5e7143b(BufferTarget.ArrayBuffer, new IntPtr(secondaryVertices.Length * Vector33.dje_zLJUAAX54QD4VWVA_ejd), secondaryVertices, BufferUsage.StaticDraw);
            AppStartup.GetThemeManager().__n50ead04d3352ff015283913f(1, 3, VertexAttribType.Float, false, Vector33.dje_zLJUAAX54QD4VWVA_ejd, 0);
            AppStartup.GetThemeManager().__nd0dc647dfb441404abc4f433(1);
            // Both bindings are reset to 0 so later calls cannot change this vertex array.
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(0);
            AppStartup.GetThemeManager().__nac11e4d0ee32280dbf54668c(BufferTarget.ArrayBuffer, 0);
        }
    }

    protected override void ConfirmChange()
    {
    }

    public void DrawVertices()
    {
        if (TryRefresh())
        {
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(MainHandle);
            // Lines mode joins vertices in pairs: ten vertices draw five lines, and an odd last
            // vertex is ignored.
            AppStartup.GetThemeManager().__nd4618c5c956e788b3ef60b0b(DrawMode.Lines, 0, StepCount);
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(0);
        }
    }

    public void DrawWithMaterial(Matrix42 a)
    {
        if (TryRefresh())
        {
            // Lighting is placed before the draw and refreshed after it.
            ServiceRegistry.GetLighting().PlaceAt(a);
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(MainHandle);
            AppStartup.GetThemeManager().__nd4618c5c956e788b3ef60b0b(DrawMode.Lines, 0, StepCount);
            AppStartup.GetThemeManager().__n6869afc10bd6ab84e2686aa9(0);
            ServiceRegistry.GetLighting().OnRefresh();
        }
    }

    /// <summary>
    /// StepCount follows positions. Secondary should hold at least as many entries, since both
    /// attributes are read at the same indices.
    /// </summary>
    public void SetVertexData(Vector33[] positions, Vector33[] secondary)
    {
        StepCount = positions.Length;
        this.positions = positions;
        secondaryVertices = secondary;
    }
}
