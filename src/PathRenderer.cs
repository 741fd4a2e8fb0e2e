/*
 * Uploads two per-vertex Vector33 arrays to GPU buffers under one vertex array object and draws
 * them as lines. SetVertexData must run before Begin: it stores both arrays and sets StepCount to
 * the number of positions. Begin creates MainHandle with FirstHandle feeding attribute 0 and
 * SecondHandle feeding attribute 1, then unbinds everything. Both draw methods draw only when
 * TryRefresh returns true, and DrawWithMaterial also places the lighting at the given matrix
 * before drawing and calls OnRefresh afterwards.
 */
using FCore.mws;
using FCore.mws2d;
using FCore.printers.settings;
using System;

internal sealed partial class PathRenderer : ProcessTaskBase
{
    private Vector33[] positions;

    private Vector33[] secondaryVertices;

    public override void Begin()
    {
        // If either array has not been set, no GPU objects are created.
        if (positions != null && secondaryVertices != null)
        {
            AppStartup.GetThemeManager().GenVertexArrayObjects(1, out MainHandle);
            AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
            FirstHandle = AppStartup.GetThemeManager().GenBuffers();
            SecondHandle = AppStartup.GetThemeManager().GenBuffers();
            AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, FirstHandle);
            // The byte size is the vertex count times Vector33.SizeInBytes. Attribute 0 reads
            // three floats per vertex at that stride, starting at offset 0.
            AppStartup.GetThemeManager().SetBufferData(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StaticDraw);
            AppStartup.GetThemeManager().SetAttributePointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
            AppStartup.GetThemeManager().EnableVertexAttribute(0);
            AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, SecondHandle);
            // The secondary buffer is sized from its own length, and attribute 1 reads it with the
            // same layout.
            AppStartup.GetThemeManager().SetBufferData(BufferTarget.ArrayBuffer, new IntPtr(secondaryVertices.Length * Vector33.SizeInBytes), secondaryVertices, BufferUsage.StaticDraw);
            AppStartup.GetThemeManager().SetAttributePointer(1, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
            AppStartup.GetThemeManager().EnableVertexAttribute(1);
            // Leaves no vertex array or array buffer bound once setup is done.
            AppStartup.GetThemeManager().BindVertexArrayObject(0);
            AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, 0);
        }
    }

    protected override void ConfirmChange()
    {
    }

    public void DrawVertices()
    {
        if (TryRefresh())
        {
            AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
            // Draws StepCount vertices as lines, so each pair of positions forms one segment.
            AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Lines, 0, StepCount);
            AppStartup.GetThemeManager().BindVertexArrayObject(0);
        }
    }

    public void DrawWithMaterial(Matrix42 a)
    {
        if (TryRefresh())
        {
            ServiceRegistry.GetLighting().PlaceAt(a);
            AppStartup.GetThemeManager().BindVertexArrayObject(MainHandle);
            AppStartup.GetThemeManager().DrawPrimitives(DrawMode.Lines, 0, StepCount);
            AppStartup.GetThemeManager().BindVertexArrayObject(0);
            ServiceRegistry.GetLighting().OnRefresh();
        }
    }

    public void SetVertexData(Vector33[] positions, Vector33[] secondary)
    {
        // StepCount follows the positions array only.
        StepCount = positions.Length;
        this.positions = positions;
        secondaryVertices = secondary;
    }
}
