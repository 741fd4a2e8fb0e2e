/*
 * Turns pairs of points into GPU vertex buffers and draws them, either as they are or scaled,
 * rotated and moved by a transform. It also paints one icon and sets up owner-drawn WinForms
 * tooltips. ShapeRenderer's Set…Data methods expand each segment into six vertices; Begin uploads
 * them into a vertex array with three buffers, ConfirmChange uploads them again, and the Draw
 * methods bind the array and issue the draw between an Apply…Style call and a Reset call on the
 * history service. The static Draw helpers reuse shared meshes from the main window's Shapes
 * collection. ToolTipHelper measures the tooltip text in a Popup handler, then renders it, moves
 * the window with Win32 MoveWindow and paints it in a Draw handler; the two handlers share text
 * through SelectionHelper.SharedState.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Holds one mesh at a time. Each Set…Data call replaces all three arrays and StepCount, and
/// nothing reaches the GPU until Begin or ConfirmChange uploads them.
/// </summary>
internal sealed class ShapeRenderer : ProcessTaskBase
{
    // One pick id per triangle: 3 vertices each.
    public ShapeRenderer(string name) : base(name, 3)
    {
    }

    /// <summary>
    /// Segment endpoint of each vertex, read as attribute 0; after SetVertexData it has the same
    /// length as directions and colors.
    /// </summary>
    private Vector33[] positions;
    /// <summary>
    /// Unit direction of the vertex's segment, repeated on all six vertices of that segment; read
    /// as attribute 1 and uploaded with the normalized flag set.
    /// </summary>
    private Vector33[] directions;
    /// <summary>
    /// RGB of each vertex, read as attribute 2; every entry stays zero when SetVertexData receives
    /// no colors.
    /// </summary>
    private Vector33[] colors;

    /// <summary>
    /// Creates the vertex array and three buffers and uploads the current arrays. It returns
    /// without creating anything while positions is still null. Each VertexAttribPointer comes
    /// after the BindBuffer of the array it describes, so attribute 0 reads positions, 1 reads
    /// directions and 2 reads colors, each with a stride of one Vector33 and offset 0.
    /// </summary>
    public override void Begin()
    {
        if( positions == null ) { return; }
        AppStartup.GetThemeManager().GenVertexArrays( 1, out MainHandle );
        AppStartup.GetThemeManager().BindVertexArray( MainHandle );
        FirstHandle = AppStartup.GetThemeManager().GenBuffer();
        SecondHandle = AppStartup.GetThemeManager().GenBuffer();
        ThirdHandle = AppStartup.GetThemeManager().GenBuffer();
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, FirstHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( positions.Length * Vector33.SizeInBytes ), positions, BufferUsage.StaticDraw );
        AppStartup.GetThemeManager().VertexAttribPointer( 0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0 );
        AppStartup.GetThemeManager().EnableVertexAttribArray( 0 );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, SecondHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( directions.Length * Vector33.SizeInBytes ), directions, BufferUsage.StaticDraw );
        AppStartup.GetThemeManager().VertexAttribPointer( 1, 3, VertexAttribType.Float, true, Vector33.SizeInBytes, 0 );
        AppStartup.GetThemeManager().EnableVertexAttribArray( 1 );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, ThirdHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( colors.Length * Vector33.SizeInBytes ), colors, BufferUsage.StaticDraw );
        AppStartup.GetThemeManager().VertexAttribPointer( 2, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0 );
        AppStartup.GetThemeManager().EnableVertexAttribArray( 2 );
        AppStartup.GetThemeManager().BindVertexArray( 0 );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, 0 );
    }

    /// <summary>
    /// Uploads all three arrays again into the buffers Begin created, replacing their contents at
    /// the current array lengths. It only binds stored handles and never creates them, so Begin
    /// must have run first.
    /// </summary>
    protected override void ConfirmChange()
    {
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, FirstHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( positions.Length * Vector33.SizeInBytes ), positions, BufferUsage.StreamDraw );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, SecondHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( directions.Length * Vector33.SizeInBytes ), directions, BufferUsage.StreamDraw );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, ThirdHandle );
        AppStartup.GetThemeManager().BufferData<Vector33>( BufferTarget.ArrayBuffer, new IntPtr( colors.Length * Vector33.SizeInBytes ), colors, BufferUsage.StaticDraw );
        AppStartup.GetThemeManager().BindBuffer( BufferTarget.ArrayBuffer, 0 );
    }

    /// <summary>
    /// Draws StepCount vertices as StepCount / 3 triangles, for example 72 vertices and 24
    /// triangles for the cube outline. Nothing is drawn when TryRefresh returns false. It applies
    /// no style itself, so callers apply one and Reset it around the call, as the static helpers
    /// do.
    /// </summary>
    public void DrawMesh()
    {
        if( !TryRefresh() ) { return; }
        AppStartup.GetThemeManager().BindVertexArray( MainHandle );
        AppStartup.GetThemeManager().DrawArrays( DrawMode.Triangles, 0, StepCount );
        AppStartup.GetThemeManager().BindVertexArray( 0 );
    }

    /// <summary>
    /// Marks this object as picked, draws the mesh in the indexed style built from State and the
    /// pick mask, and then resets the history style.
    /// </summary>
    public override void ClearPick()
    {
        ((IPickable)this).SetPick();
        ServiceRegistry.GetHistory().ApplyIndexedStyle( State, GetPickMask() );
        DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Same draw as DrawMesh, but the given transform and alpha are applied first and Reset
    /// afterwards; the bind and draw calls are written out after its own TryRefresh check instead
    /// of calling DrawMesh.
    /// </summary>
    public void DrawMeshWithTransform( Matrix42 transform, float alpha )
    {
        if( !TryRefresh() ) { return; }
        ServiceRegistry.GetHistory().ApplyStyle( transform, alpha );
        AppStartup.GetThemeManager().BindVertexArray( MainHandle );
        AppStartup.GetThemeManager().DrawArrays( DrawMode.Triangles, 0, StepCount );
        AppStartup.GetThemeManager().BindVertexArray( 0 );
        ServiceRegistry.GetHistory().Reset();
    }

    public void DrawTransformed( Vector33 position, float scaleX, float scaleY, Vector33 direction, float alpha )
    {
        if( !TryRefresh() ) { return; }
        // Multiplies, in this order, a scale of X and Y only (Z stays 1), a rotation built from
        // UnitZ, direction and UnitY, and a translation to position.
        Matrix42 transform = Matrix42.CreateScale( scaleX, scaleY, 1f ) * Matrix42.CreateRotation( Vector33.UnitZ, direction, Vector33.UnitY ) * Matrix42.CreateTranslation( position );
        ServiceRegistry.GetHistory().ApplyStyle( transform, alpha );
        AppStartup.GetThemeManager().BindVertexArray( MainHandle );
        AppStartup.GetThemeManager().DrawArrays( DrawMode.Triangles, 0, StepCount );
        AppStartup.GetThemeManager().BindVertexArray( 0 );
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Rebuilds all vertex arrays from pairs of points: points[2k] and points[2k+1] form segment k,
    /// and a trailing odd point is ignored. For example, 4 points give 2 segments, 12 vertices and
    /// a StepCount of 12. segmentColors holds one color per segment and, when null, leaves every
    /// vertex color at zero. Only the CPU arrays change here.
    /// </summary>
    public void SetVertexData( Vector33[] points, Vector33[] segmentColors )
    {
        int segment, colorIndex;
        Vector33 color;
        int segmentCount = points.Length / 2;
        positions = new Vector33[segmentCount * 6];
        directions = new Vector33[segmentCount * 6];
        for( segment = 0; segment < segmentCount; segment++ )
        {
            Vector33 start = points[2 * segment];
            Vector33 end = points[2 * segment + 1];
            int corner;
            Vector33 direction = (end - start).Normalized();
            // The order start, end, end, start, end, start forms two triangles whose positions
            // alone have zero area; all six vertices share the segment's unit direction in
            // directions.
            positions[segment * 6] = start;
            positions[segment * 6 + 1] = end;
            positions[segment * 6 + 2] = end;
            positions[segment * 6 + 3] = start;
            positions[segment * 6 + 4] = end;
            positions[segment * 6 + 5] = start;
            for( corner = 0; corner < 6; corner++ ) { directions[segment * 6 + corner] = direction; }
        }
        // colors is allocated again on every call, so no color from an earlier mesh remains.
        colors = new Vector33[segmentCount * 6];
        if( segmentColors != null )
        {
            // Color k fills the six slots starting at k*6, which match the vertices of segment k.
            for( colorIndex = 0; colorIndex < segmentColors.Length; colorIndex++ )
            {
                color = segmentColors[colorIndex];
                colors[colorIndex * 6] = color;
                colors[colorIndex * 6 + 1] = color;
                colors[colorIndex * 6 + 2] = color;
                colors[colorIndex * 6 + 3] = color;
                colors[colorIndex * 6 + 4] = color;
                colors[colorIndex * 6 + 5] = color;
            }
        }
        // StepCount counts vertices, six per segment, not segments.
        StepCount = positions.Length;
    }

    /// <summary>
    /// Builds a closed outline in one color: each point joins the next and the last joins the
    /// first, all at the polyline's Elevation and then passed through transform. Three points give
    /// segments 0–1, 1–2 and 2–0, which is 6 endpoints and 18 vertices. A null or empty polyline
    /// leaves the current mesh unchanged; a single point gives one segment from that point to
    /// itself.
    /// </summary>
    public void SetPolylineData( Polyline polyline, Matrix42 transform, Vector33 color )
    {
        if( polyline == null || polyline.Points.Length == 0 ) { return; }
        int pointIndex;
        Vector33[] points;
        int current, colorIndex;
        int count = polyline.Points.Length;
        points = new Vector33[2 * count];
        Vector33[] segmentColors = new Vector33[count];
        pointIndex = 0;
        colorIndex = 0;
        for( current = 0; current < polyline.Points.Length; current++ )
        {
            // The modulo wraps the last index back to 0; with 4 points, current 3 gives next 0.
            int next = (current + 1) % polyline.Points.Length;
            points[pointIndex].X = polyline.Points[current].X;
            points[pointIndex].Y = polyline.Points[current].Y;
            points[pointIndex].Z = polyline.Elevation;
            points[pointIndex] = Vector33.Transform( points[pointIndex], transform );
            points[pointIndex + 1].X = polyline.Points[next].X;
            points[pointIndex + 1].Y = polyline.Points[next].Y;
            points[pointIndex + 1].Z = polyline.Elevation;
            points[pointIndex + 1] = Vector33.Transform( points[pointIndex + 1], transform );
            segmentColors[colorIndex] = color;
            pointIndex += 2;
            colorIndex++;
        }
        SetVertexData( points, segmentColors );
    }

    /// <summary>
    /// Copies each ArrowSegment's Start and End as one segment, in list order, converting its Color
    /// with DrawingHelpers.ToNormalizedRgb. A null or empty list leaves the current mesh unchanged.
    /// </summary>
    public void SetEdgeList( List<ArrowSegment> segments )
    {
        if( segments == null || segments.Count == 0 ) { return; }
        int pointIndex;
        Vector33[] points = new Vector33[2 * segments.Count];
        int colorIndex;
        Vector33[] segmentColors = new Vector33[segments.Count];
        pointIndex = 0;
        colorIndex = 0;
        foreach( ArrowSegment segment in segments )
        {
            points[pointIndex] = segment.Start;
            points[pointIndex + 1] = segment.End;
            segmentColors[colorIndex] = DrawingHelpers.ToNormalizedRgb( segment.Color );
            pointIndex += 2;
            colorIndex++;
        }
        SetVertexData( points, segmentColors );
    }

    /// <summary>
    /// Approximates an arc of the unit circle in the Z = 0 plane, starting at angle 0, using the
    /// given number of chords; angle is in radians, as Math.Cos and Math.Sin expect. For angle 2π
    /// and 4 segments, step is π/2 and the chords join (1,0), (0,1), (−1,0), (0,−1) and back to
    /// about (1,0). All vertex colors are zero, and 0 segments give empty arrays.
    /// </summary>
    public void SetCircleData( double angle, int segments )
    {
        Vector33[] points = new Vector33[segments * 2];
        double step = angle / segments;
        for( int i = 0; i < segments; i++ )
        {
            float x1 = (float)Math.Cos( step * i );
            float y1 = (float)Math.Sin( step * i );
            float x2 = (float)Math.Cos( step * (i + 1) );
            float y2 = (float)Math.Sin( step * (i + 1) );
            points[i * 2] = new Vector33( x1, y1, 0f );
            points[i * 2 + 1] = new Vector33( x2, y2, 0f );
        }
        SetVertexData( points, null );
    }

    /// <summary>
    /// Outline of a cube with side 1 centred at the origin, as 12 edges (72 vertices). Points 0–7
    /// are the four edges at z = −0.5, points 8–15 the four at z = 0.5, and points 16–23 the four
    /// vertical edges joining them.
    /// </summary>
    public void SetCubeData()
    {
        Vector33[] points = new Vector33[24];
        points[0] = new Vector33( -0.5f, -0.5f, -0.5f ); points[1] = new Vector33( 0.5f, -0.5f, -0.5f ); points[2] = new Vector33( 0.5f, -0.5f, -0.5f );
        points[3] = new Vector33( 0.5f, 0.5f, -0.5f ); points[4] = new Vector33( 0.5f, 0.5f, -0.5f ); points[5] = new Vector33( -0.5f, 0.5f, -0.5f ); points[6] = new Vector33( -0.5f, 0.5f, -0.5f );
        points[7] = new Vector33( -0.5f, -0.5f, -0.5f ); points[8] = new Vector33( -0.5f, -0.5f, 0.5f ); points[9] = new Vector33( 0.5f, -0.5f, 0.5f ); points[10] = new Vector33( 0.5f, -0.5f, 0.5f );
        points[11] = new Vector33( 0.5f, 0.5f, 0.5f ); points[12] = new Vector33( 0.5f, 0.5f, 0.5f ); points[13] = new Vector33( -0.5f, 0.5f, 0.5f ); points[14] = new Vector33( -0.5f, 0.5f, 0.5f );
        points[15] = new Vector33( -0.5f, -0.5f, 0.5f ); points[16] = new Vector33( -0.5f, -0.5f, 0.5f ); points[17] = new Vector33( -0.5f, -0.5f, -0.5f ); points[18] = new Vector33( 0.5f, -0.5f, 0.5f );
        points[19] = new Vector33( 0.5f, -0.5f, -0.5f ); points[20] = new Vector33( 0.5f, 0.5f, 0.5f ); points[21] = new Vector33( 0.5f, 0.5f, -0.5f ); points[22] = new Vector33( -0.5f, 0.5f, 0.5f );
        points[23] = new Vector33( -0.5f, 0.5f, -0.5f );
        SetVertexData( points, null );
    }

    /// <summary>
    /// Outline of a square with side 1 centred at the origin in the Z = 0 plane, as four edges (24
    /// vertices).
    /// </summary>
    public void SetSquareData()
    {
        Vector33[] points = new Vector33[8];
        points[0] = new Vector33( -0.5f, -0.5f, 0f ); points[1] = new Vector33( 0.5f, -0.5f, 0f );
        points[2] = new Vector33( 0.5f, -0.5f, 0f );
        points[3] = new Vector33( 0.5f, 0.5f, 0f ); points[4] = new Vector33( 0.5f, 0.5f, 0f ); points[5] = new Vector33( -0.5f, 0.5f, 0f ); points[6] = new Vector33( -0.5f, 0.5f, 0f ); points[7] = new Vector33( -0.5f, -0.5f, 0f );
        SetVertexData( points, null );
    }

    /// <summary>
    /// Stretches the shared Line mesh along X by the segment length, applies a rotation built from
    /// UnitX, the unit direction and UnitY, and moves it to start. For start (0,0,0) and end
    /// (3,4,0), the X scale is 5 and the direction is (0.6,0.8,0). Segments shorter than 0.001 draw
    /// nothing.
    /// </summary>
    public static void DrawSegment( Vector33 start, Vector33 end, Vector4 color, float alpha )
    {
        Vector33 delta = end - start;
        if( delta.Length() < 0.001f ) { return; }
        Matrix42 transform = Matrix42.CreateScale( delta.Length(), 1f, 1f ) * Matrix42.CreateRotation( Vector33.UnitX, delta.Normalized(), Vector33.UnitY ) * Matrix42.CreateTranslation( start );
        ServiceRegistry.GetHistory().ApplyTexturedStyle( transform, color, alpha );
        AppStartup.GetMainWindow().Shapes.Line.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Draws the shared Circle mesh in the textured style with color and alpha, scaled by radius in
    /// X and Y, rotated using UnitZ, normal and UnitY, and moved to center.
    /// </summary>
    public static void DrawCircle( Vector33 center, Vector33 normal, float radius, Vector4 color, float alpha )
    {
        Matrix42 transform = Matrix42.CreateScale( radius, radius, 1f ) * Matrix42.CreateRotation( Vector33.UnitZ, normal, Vector33.UnitY ) * Matrix42.CreateTranslation( center );
        ServiceRegistry.GetHistory().ApplyTexturedStyle( transform, color, alpha );
        AppStartup.GetMainWindow().Shapes.Circle.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Uses the same transform and style as DrawCircle but draws the shared Disc mesh.
    /// </summary>
    public static void DrawSphere( Vector33 center, Vector33 normal, float radius, Vector4 color, float alpha )
    {
        Matrix42 transform = Matrix42.CreateScale( radius, radius, 1f ) * Matrix42.CreateRotation( Vector33.UnitZ, normal, Vector33.UnitY ) * Matrix42.CreateTranslation( center );
        ServiceRegistry.GetHistory().ApplyTexturedStyle( transform, color, alpha );
        AppStartup.GetMainWindow().Shapes.Disc.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Uses the same transform as DrawSegment but the indexed style for index, and has no
    /// minimum-length check.
    /// </summary>
    public static void DrawArrow( Vector33 start, Vector33 end, uint index )
    {
        Vector33 delta = end - start;
        Matrix42 transform = Matrix42.CreateScale( delta.Length(), 1f, 1f ) * Matrix42.CreateRotation( Vector33.UnitX, delta.Normalized(), Vector33.UnitY ) * Matrix42.CreateTranslation( start );
        ServiceRegistry.GetHistory().ApplyIndexedStyle( transform, index );
        AppStartup.GetMainWindow().Shapes.Line.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    /// <summary>
    /// Draws the shared Disc mesh with DrawCircle's transform in the indexed style for index.
    /// </summary>
    public static void DrawFilledCircle( Vector33 center, Vector33 normal, float radius, uint index, float alpha )
    {
        Matrix42 transform = Matrix42.CreateScale( radius, radius, 1f ) * Matrix42.CreateRotation( Vector33.UnitZ, normal, Vector33.UnitY ) * Matrix42.CreateTranslation( center );
        ServiceRegistry.GetHistory().ApplyIndexedStyle( transform, index );
        AppStartup.GetMainWindow().Shapes.Disc.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    public static void DrawBox( Vector33 size, Vector33 position, Vector4 color, float alpha )
    {
        // Scales the shared Cube mesh separately along each axis by size, then moves it to
        // position.
        Matrix42 transform = Matrix42.CreateScale( size ) * Matrix42.CreateTranslation( position );
        ServiceRegistry.GetHistory().ApplyTexturedStyle( transform, color, alpha );
        AppStartup.GetMainWindow().Shapes.Cube.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }

    public static void DrawRectangle( Vector2D size, Vector33 position, Vector4 color, float alpha )
    {
        // Scales the shared Square mesh by size.X and size.Y, keeping Z at 1, then moves it to
        // position.
        Matrix42 transform = Matrix42.CreateScale( size.X, size.Y, 1f ) * Matrix42.CreateTranslation( position );
        ServiceRegistry.GetHistory().ApplyTexturedStyle( transform, color, alpha );
        AppStartup.GetMainWindow().Shapes.Square.DrawMesh();
        ServiceRegistry.GetHistory().Reset();
    }
}

internal sealed class LayoutView : IconDrawer
{
    /// <summary>
    /// Paints hexagon faces with the palette fill color and the stroke paint in both stroke
    /// arguments, then a tick at (0, −0.2).
    /// </summary>
    protected override void OnPaintContent()
    {
        DrawHexagonFaces( ColorPalette.GetFillColor(), ColorPalette.GetStrokePaint(), ColorPalette.GetStrokePaint() );
        DrawTick( 0f, -0.2f );
    }
}

public static class ToolTipHelper
{
    /// <summary>
    /// Win32 MoveWindow, used to set the tooltip window's screen position and size in pixels.
    /// </summary>
    [ DllImport( "user32.dll" ) ]
    private static extern bool MoveWindow( IntPtr hWnd, int x, int y, int width, int height, bool repaint );

    /// <summary>
    /// When the setting forbids wheel changes, marks the event handled so the WinForms control
    /// skips its own wheel handling. The cast requires e to be a HandledMouseEventArgs, as WinForms
    /// supplies for MouseWheel events, and throws otherwise.
    /// </summary>
    public static void HandleMouseWheel( object sender, System.Windows.Forms.MouseEventArgs e )
    {
        if( !SceneState.GetSettings().AllowMouseWheelScrollsOnNumericInputAndSelectionBoxes )
        {
            System.Windows.Forms.MouseEventArgs args = e;
            ((System.Windows.Forms.HandledMouseEventArgs)args).Handled = true;
        }
    }

    /// <summary>
    /// Makes toolTip owner-drawn, with delays taken from SelectionHelper, a 500 ms reshow delay and
    /// no animation or fading; a null toolTip is ignored. OwnerDraw makes WinForms raise Draw,
    /// which OnToolTipDraw handles. Calling this twice on the same toolTip subscribes both handlers
    /// twice.
    /// </summary>
    public static void ConfigureToolTip( System.Windows.Forms.ToolTip toolTip )
    {
        if( toolTip == null ) { return; }
        toolTip.ShowAlways = true;
        toolTip.AutoPopDelay = SelectionHelper.GetToolTipShowTime();
        toolTip.InitialDelay = SelectionHelper.GetToolTipDelay();
        toolTip.ReshowDelay = 500;
        toolTip.UseAnimation = false;
        toolTip.UseFading = false;
        toolTip.OwnerDraw = true;
        toolTip.Draw += ToolTipHelper.OnToolTipDraw;
        System.Windows.Forms.ToolTip target = toolTip;
        // Every tooltip shares one Popup delegate, created on the first call and kept in
        // SharedPopupState.
        System.Windows.Forms.PopupEventHandler handler = ToolTipHelper.SharedPopupState.SharedPopupHandler;
        if( handler == null )
        {
            handler = new System.Windows.Forms.PopupEventHandler( OnToolTipPopup );
            ToolTipHelper.SharedPopupState.SharedPopupHandler = handler;
        }
        target.Popup += handler;
    }

    /// <summary>
    /// Runs before a tooltip is shown: loads the control's tooltip text into
    /// SelectionHelper.SharedState and sets the tooltip size to the measured size, so it matches
    /// the bitmap OnToolTipDraw later renders from the same state. Senders that are not ToolTip are
    /// ignored.
    /// </summary>
    private static void OnToolTipPopup( object sender, System.Windows.Forms.PopupEventArgs e )
    {
        System.Windows.Forms.ToolTip toolTip = sender as System.Windows.Forms.ToolTip;
        if( toolTip == null ) { return; }
        string text = toolTip.GetToolTip( e.AssociatedControl );
        SelectionHelper.SharedState.SetText( text );
        SkiaSharp.SKSizeI size = SelectionHelper.SharedState.MeasureSize();
        e.ToolTipSize = new System.Drawing.Size( size.Width, size.Height );
        // Size and text are logged only while ContentPanel.UseDarkTheme is set.
        if( ContentPanel.UseDarkTheme )
        {
            DebugDraw.LogMessage( EncodedStringTable.LookupString( -2032592740 ) + e.ToolTipSize.ToString() + EncodedStringTable.LookupString( -2032592671 ) + text );
        }
    }

    /// <summary>
    /// Places the tooltip 10 pixels right of control, or 10 pixels left of it when it would pass
    /// the screen's working area. For a control at x 1000 and width 200, a tooltip 300 wide and a
    /// working-area right edge of 1440: x is 1210, 1210 + 10 + 300 = 1520 exceeds 1440, so x
    /// becomes 1000 − 10 − 300 = 690. A null control moves nothing.
    /// </summary>
    private static void MoveToolTipWindow( System.Windows.Forms.Control control, System.Windows.Forms.ToolTip toolTip, int width, int height )
    {
        if( control == null ) { return; }
        int margin, x, y;
        System.Windows.Forms.ToolStripItem item;
        System.Windows.Forms.ToolStripDropDownMenu menu;
        IntPtr handle;
        System.Drawing.Point origin = control.PointToScreen( System.Drawing.Point.Empty );
        System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.FromControl( control ).WorkingArea;
        margin = 10;
        x = origin.X + control.Width + margin;
        if( x + margin + width > workingArea.Right ) { x = origin.X - margin - width; }
        y = origin.Y;
        // For a drop-down menu, y moves down by each item's height until it reaches the focused
        // item; if no item is focused, y ends below all items.
        menu = control as System.Windows.Forms.ToolStripDropDownMenu;
        if( menu != null )
        {
            foreach( object entry in menu.Items )
            {
                item = entry as System.Windows.Forms.ToolStripItem;
                if( item != null )
                {
                    if( (item.AccessibilityObject.State & System.Windows.Forms.AccessibleStates.Focused) == System.Windows.Forms.AccessibleStates.Focused ) { break; }
                    y += item.Height;
                }
            }
        }
        // Reads the window handle from a non-public instance property of ToolTip by reflection,
        // falling back to IntPtr.Zero when the property or its value is missing.
        handle = (IntPtr)( toolTip.GetType().GetProperty( EncodedStringTable.LookupString( -2032592649 ), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )?.GetValue( toolTip ) ?? IntPtr.Zero );
        if( ContentPanel.UseDarkTheme )
        {
            DebugDraw.LogMessage( EncodedStringTable.LookupString( -2032592700 ) + handle.ToString() + EncodedStringTable.LookupString( -2032513257 ) + x.ToString() + EncodedStringTable.LookupString( -2032513257 ) + y.ToString() + EncodedStringTable.LookupString( -2032593120 ) + width.ToString() + EncodedStringTable.LookupString( -2032643107 ) + height.ToString() );
        }
        // Called with repaint false from OnToolTipDraw, just before that handler paints the bitmap
        // itself.
        MoveWindow( handle, x, y, width, height, false );
    }

    /// <summary>
    /// Renders the shared state that Popup filled into a Skia bitmap and sizes and moves the window
    /// to match it. It then converts the bitmap to a System.Drawing bitmap and paints it at the
    /// top-left corner; both bitmaps are disposed when their using blocks end.
    /// </summary>
    private static void OnToolTipDraw( object sender, System.Windows.Forms.DrawToolTipEventArgs e )
    {
        if( ContentPanel.UseDarkTheme ) { DebugDraw.LogMessage( EncodedStringTable.LookupString( -2032593100 ) ); }
        using( SkiaSharp.SKBitmap rendered = SelectionHelper.SharedState.Render() )
        {
            System.Windows.Forms.Control control = e.AssociatedControl;
            System.Windows.Forms.ToolTip toolTip = (System.Windows.Forms.ToolTip)sender;
            int width = rendered.Width;
            int height = rendered.Height;
            MoveToolTipWindow( control, toolTip, width, height );
            using( System.Drawing.Bitmap image = GraphicsExtensions.ToDrawingBitmap( rendered ) )
            {
                e.Graphics.DrawImage( image, new System.Drawing.Point( 0, 0 ) );
            }
        }
    }

    public static void ConfigureStripToolTip( System.Windows.Forms.ToolStrip strip )
    {
        // Reads the ToolTip a ToolStrip holds in a non-public instance property by reflection and
        // configures it. If the property is not found, null is passed and nothing happens; strip
        // itself must not be null.
        ConfigureToolTip( (System.Windows.Forms.ToolTip)strip.GetType().GetProperty( EncodedStringTable.LookupString( -2032593152 ), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )?.GetValue( strip ) );
    }

    /// <summary>
    /// If target's tooltip text is non-empty, sets it through the setter its concrete type
    /// provides, falling back to ToolTip.SetToolTip, which requires target to be a Control. It then
    /// recurses into every child of an IChildrenHolder, whether or not the parent had text. A null
    /// toolTip is skipped only in the fallback.
    /// </summary>
    public static void ApplyToolTipText( System.Windows.Forms.ToolTip toolTip, IPersistable target )
    {
        if( !string.IsNullOrEmpty( target.GetTooltip() ) )
        {
            string text = target.GetTooltip();
            if( target is NumericInputControl numericInput ) numericInput.ApplyToolTip( toolTip, text );
            else if( target is LabeledNumberBox numberBox ) numberBox.SetTooltipOnChildren( toolTip, text );
            else if( target is NumericSlider slider ) slider.SetTooltip( toolTip, text );
            else if( target is ColorPickerButton colorButton ) colorButton.SetTooltipText( toolTip, text );
            else if( target is RadioChoiceGroup choiceGroup ) choiceGroup.SetToolTips( toolTip, text );
            else toolTip?.SetToolTip( (System.Windows.Forms.Control)target, text );
        }
        if( target is IChildrenHolder holder )
        {
            foreach( IPersistable child in holder.GetChildren() ) ApplyToolTipText( toolTip, child );
        }
    }

    /// <summary>
    /// Holds the single Popup delegate shared by every tooltip ConfigureToolTip sets up; it is null
    /// until the first call.
    /// </summary>
    private static class SharedPopupState
    {
        public static System.Windows.Forms.PopupEventHandler SharedPopupHandler;
    }
}
