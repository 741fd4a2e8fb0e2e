/// <summary>
/// This class is essential to clip lines, to check if they are in screen area
/// </summary>
internal sealed partial class DrawTarget
{
	/// <summary>
	/// Clip box. The constructor sets an empty one, and SetBounds replaces it with a normalized box
	/// and turns clipping on. Assigning this field directly leaves the clipping flag unchanged.
	/// </summary>
	public Bounds2D Bounds;
	/// <summary>
	/// End of the previous segment and, while clipping is on, its outcode. ClipLineTo starts each
	/// new segment from here.
	/// </summary>
	int lastX, lastY, lastCode;
	/// <summary>
	/// When false, ClipLineTo adds every segment unclipped and SetLastPoint skips the outcode.
	/// </summary>
	bool clipping;

	public DrawTarget ()
	{
		Bounds = new Bounds2D (0, 0, 0, 0);
		lastX = 0;
		lastY = 0;
		lastCode = 0;
		clipping = false;
	}

	/// <summary>
	/// Proportional step along a line: delta*span/total, rounded. It gives an x offset for a y
	/// distance, or a y offset for an x distance.
	/// </summary>
	private int Interpolate (double delta, double span, double total)
	{
		return DrawTarget.RoundToInt (delta * span / total);
	}

	public int ToScaledPixel (double value)
	{
		return DrawTarget.RoundToInt (value * ByteCodec.blockSize);
	}

	/// <summary>
	/// Rounds half away from zero by shifting 0.5 toward the sign and then truncating: 2.5 gives 3,
	/// -2.5 gives -3 and -2.4 gives -2.
	/// </summary>
	public static int RoundToInt (double value)
	{
		return (int)(value >= 0.0 ? value + 0.5 : value - 0.5);
	}

	public void Deactivate ()
	{
		clipping = false;
	}

	/// <summary>
	/// Turns clipping on, so call it before SetLastPoint. Otherwise lastCode keeps whatever was
	/// stored before (0 after construction), and the next segment starts from that outcode.
	/// </summary>
	public void SetBounds (int x1, int y1, int x2, int y2)
	{
		Bounds = new Bounds2D (x1, y1, x2, y2);
		Bounds.Normalize ();
		clipping = true;
	}

	/// <summary>
	/// Sets the start of the next segment without drawing anything. The outcode is computed only
	/// while clipping is on.
	/// </summary>
	public void SetLastPoint (int x, int y)
	{
		lastX = x;
		lastY = y;
		if (clipping)
			lastCode = LineClipper.ComputeOutcode (x, y, Bounds);
	}

        /// <summary>
        /// Clips one segment against Top and Bottom only, because callers have already pinned x to
        /// Left or Right where needed. Masking with 10 keeps bits 8 and 2. If both ends are inside,
        /// the edge is added unchanged; if both are on the same side, nothing is added.
        /// </summary>
        private void DrawClippedSegment(PathBuffer path, int x1, int y1, int x2, int y2, int code1, int code2)
        {
            code1 &= 10;
            code2 &= 10;
            if ((code1 | code2) == 0)
            {
                path.AddEdge(x1, y1, x2, y2);
                return;
            }
            if (code1 == code2)
                return;
            int clippedX1 = x1;
            int clippedY1 = y1;
            int clippedX2 = x2;
            int clippedY2 = y2;
            // An end that lies outside moves along the line to the Top edge (bit 8) or the Bottom
            // edge (bit 2), with x interpolated from the first point. Example: (0,0) to (40,100)
            // clipped at y 50 gives x 20.
            if ((code1 & 8) != 0)
            {
                clippedX1 = x1 + this.Interpolate((double)(this.Bounds.Top - y1), (double)(x2 - x1), (double)(y2 - y1));
                clippedY1 = this.Bounds.Top;
            }
            if ((code1 & 2) != 0)
            {
                clippedX1 = x1 + this.Interpolate((double)(this.Bounds.Bottom - y1), (double)(x2 - x1), (double)(y2 - y1));
                clippedY1 = this.Bounds.Bottom;
            }
            if ((code2 & 8) != 0)
            {
                clippedX2 = x1 + this.Interpolate((double)(this.Bounds.Top - y1), (double)(x2 - x1), (double)(y2 - y1));
                clippedY2 = this.Bounds.Top;
            }
            if ((code2 & 2) != 0)
            {
                clippedX2 = x1 + this.Interpolate((double)(this.Bounds.Bottom - y1), (double)(x2 - x1), (double)(y2 - y1));
                clippedY2 = this.Bounds.Bottom;
            }
            path.AddEdge(clippedX1, clippedY1, clippedX2, clippedY2);
        }

        /// <summary>
        /// Adds the segment from the last point to (x, y), then makes (x, y) the last point. While
        /// clipping, bits 1 (Right) and 4 (Left) select one of the cases below, and Top and Bottom
        /// are left to DrawClippedSegment.
        /// </summary>
        public void ClipLineTo(PathBuffer path, int x, int y)
        {
            if (this.clipping)
            {
                int newCode = LineClipper.ComputeOutcode(x, y, this.Bounds);
                int oldCode = this.lastCode;
                int oldVertical = oldCode & 10;
                // Both ends are above Top or both are below Bottom, so no part lies inside the
                // box. Only the last point and its code move.
                if (oldVertical == (newCode & 10))
                {
                    if (oldVertical != 0)
                    {
                        this.lastX = x;
                        this.lastY = y;
                        this.lastCode = newCode;
                        return;
                    }
                }
                int oldHorizontal = oldCode & 5;
                int newHorizontal = newCode & 5;
                int startX = lastX;
                int startY = lastY;
                // The start bits shift left by one, giving 0, 2 or 8, and the end bits stay 0, 1
                // or 4. The result names the case: a start beyond Left and an end beyond Right
                // give 8|1 = 9.
                int region = oldHorizontal << 1 | newHorizontal;
                switch (region)
                {
                    // Both ends lie between Left and Right, so only vertical clipping is needed.
                    case 0:
                        this.DrawClippedSegment(path, startX, startY, x, y, oldCode, newCode);
                        break;
                    // The segment crosses the Right edge. The inside part is clipped normally and
                    // the outside part is laid along Right from crossY to y. Example: start (0,0),
                    // end (100,50), Right 80 gives crossY 40.
                    case 1:
                        {
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Right - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            this.DrawClippedSegment(path, startX, startY, this.Bounds.Right, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Right, crossY, this.Bounds.Right, y, crossCode, newCode);
                            break;
                        }
                    // Start beyond Right, end inside. The start's run is laid on Right from startY
                    // to crossY, then the segment continues from the edge. Example: start (100,0),
                    // end (0,50) and Right 80 give crossY 10.
                    case 2:
                        {
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Right - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            this.DrawClippedSegment(path, this.Bounds.Right, startY, this.Bounds.Right, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Right, crossY, x, y, crossCode, newCode);
                            break;
                        }
                    // Both points are beyond Right. The run is projected onto that edge instead of
                    // dropped, so the edge still gets a vertical span from startY to y.
                    case 3:
                        this.DrawClippedSegment(path, this.Bounds.Right, startY, this.Bounds.Right, y, oldCode, newCode);
                        break;
                    // End beyond Left: the mirror of case 1, with Left as the crossing edge.
                    case 4:
                        {
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Left - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            this.DrawClippedSegment(path, startX, startY, this.Bounds.Left, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Left, crossY, this.Bounds.Left, y, crossCode, newCode);
                            break;
                        }
                    // The segment crosses both horizontal edges. It is split into three pieces at
                    // crossY (Right) and crossY2 (Left), with the middle piece running across the
                    // box.
                    case 6:
                        {
                            // Example: start (100,0), end (0,100), Left 20 and Right 80 give
                            // crossY 20 and crossY2 80. The pieces are then (80,0)-(80,20),
                            // (80,20)-(20,80) and (20,80)-(20,100).
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Right - startX), (double)(y - startY), (double)(x - startX));
                            int crossY2 = startY + this.Interpolate((double)(this.Bounds.Left - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            int crossCode2 = LineClipper.ComputeEdgeCode(crossY2, this.Bounds);
                            this.DrawClippedSegment(path, this.Bounds.Right, startY, this.Bounds.Right, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Right, crossY, this.Bounds.Left, crossY2, crossCode, crossCode2);
                            this.DrawClippedSegment(path, this.Bounds.Left, crossY2, this.Bounds.Left, y, crossCode2, newCode);
                            break;
                        }
                    // Start beyond Left, end inside: the mirror of case 2.
                    case 8:
                        {
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Left - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            this.DrawClippedSegment(path, this.Bounds.Left, startY, this.Bounds.Left, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Left, crossY, x, y, crossCode, newCode);
                            break;
                        }
                    // Start beyond Left, end beyond Right: the mirror of case 6, with crossY on
                    // Left and crossY2 on Right.
                    case 9:
                        {
                            int crossY = startY + this.Interpolate((double)(this.Bounds.Left - startX), (double)(y - startY), (double)(x - startX));
                            int crossY2 = startY + this.Interpolate((double)(this.Bounds.Right - startX), (double)(y - startY), (double)(x - startX));
                            int crossCode = LineClipper.ComputeEdgeCode(crossY, this.Bounds);
                            int crossCode2 = LineClipper.ComputeEdgeCode(crossY2, this.Bounds);
                            this.DrawClippedSegment(path, this.Bounds.Left, startY, this.Bounds.Left, crossY, oldCode, crossCode);
                            this.DrawClippedSegment(path, this.Bounds.Left, crossY, this.Bounds.Right, crossY2, crossCode, crossCode2);
                            this.DrawClippedSegment(path, this.Bounds.Right, crossY2, this.Bounds.Right, y, crossCode2, newCode);
                            break;
                        }
                    // Both ends beyond Left: projected onto Left, as case 3 does with Right.
                    case 12:
                        this.DrawClippedSegment(path, this.Bounds.Left, startY, this.Bounds.Left, y, oldCode, newCode);
                        break;
                    // A code with both bits 1 and 4 set gives 5, 7, 10, 11 or 13 to 15. None of
                    // these adds an edge, and 13 to 15 have no case at all.
                    case 5:
                    case 7:
                    case 10:
                    case 11:
                        break;
                }
                // Stored for the next call. The early return above stores it too.
                lastCode = newCode;
            }
            else
            {
                // No outcode is kept on this path, so lastCode stays as it was.
                path.AddEdge(lastX, lastY, x, y);
            }
            lastX = x;
            lastY = y;
        }
}
