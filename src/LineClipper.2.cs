/// <summary>
/// Clips integer line segments against an axis-aligned rectangle whose y grows downward (top &lt;
/// bottom). ComputeOutcode flags the edges a point lies beyond, and ClipLineToBounds slides one
/// endpoint onto the border using ComputeEdgeCode's y-only flags. ClipSegment works parametrically,
/// writing crossing points and rectangle corners into caller arrays and returning their count.
/// </summary>
internal static class LineClipper
{
    // -------------------------------------------------------------------------
    public static int ComputeOutcode(int x, int y, Bounds2D @rec)
    {
        // Bits are 1 right, 2 below, 4 left and 8 above. A point on an edge counts as inside, and
        // corner regions set two bits, e.g. x > right with y < top gives 9.
        int @out = ((x > rec.right) ? 1 : 0)
                 | ((y > rec.bottom) ? 2 : 0)
                 | ((x < rec.left) ? 4 : 0)
                 | ((y < rec.top) ? 8 : 0);
        return @out;
    }

    // -------------------------------------------------------------------------
    public static int ComputeEdgeCode(int y, Bounds2D @rec)
    {
        int @out = ((y > rec.bottom) ? 1 : 0) << 1 | ((y < rec.top) ? 1 : 0) << 3;
        return @out;
    }

    // -------------------------------------------------------------------------
    public static int ClipSegment(int x1, int y1, int x2, int y2, Bounds2D @rec, int[] ix, int[] iy)
    {
        int ix_count = 0;
        int iy_count = 0;
        int pcount = 0;
        double dx, dy;
        double Min = 1.0e-30;

        dx = x2 - x1;
        dy = y2 - y1;
        // Zero deltas become ±1e-30 so the divisions give huge parameters instead of dividing by
        // zero. A horizontal segment strictly between top and bottom then gets a huge negative ty,
        // meaning already inside, and one outside that band gets a huge positive ty.
        if (dx == 0) dx = (x1 > rec.left) ? -Min : Min;
        if (dy == 0) dy = (y1 > rec.top) ? -Min : Min;
        double tvtx, tvty;

        if (dx > 0) { tvtx = rec.left; }
        else { tvtx = rec.right; }

        if (dy > 0) { tvty = rec.top; }
        else { tvty = rec.bottom; }

        double tx, ty;
        tx = (tvtx - x1) / dx;
        ty = (tvty - y1) / dy;

        double t1, t2;
        if (tx < ty)
        {
            t1 = tx;
            t2 = ty;
        }
        else
        {
            t1 = ty;
            t2 = tx;
        }

        if (t1 <= 1.0)
        {
            // tx and ty are where the segment crosses the entry lines, with 0 at the start and 1
            // at the end. Crossing the first of them after the start emits the corner where both
            // entry lines meet. With t1 > 1, nothing is written at all.
            if (0.0 < t1)
            {
                ix[ix_count++] = (int)tvtx;
                iy[iy_count++] = (int)tvty;
                pcount++;
            }
            if (t2 <= 1.0)
            {
                double ttvtx, ttvty;

                if (dx > 0) { ttvtx = rec.right; }
                else { ttvtx = rec.left; }

                if (dy > 0) { ttvty = rec.bottom; }
                else { ttvty = rec.top; }

                double ttx, tty;
                ttx = (ttvtx - x1) / dx;
                tty = (ttvty - y1) / dy;

                double tt1;

                if (ttx < tty)
                {
                    tt1 = ttx;
                }
                else
                {
                    tt1 = tty;
                }

                if ((t2 > 0.0) || (tt1 > 0.0))
                {
                    // Here the segment is inside between t2 and tt1. The entry point is written if
                    // it lies after the start, then the exit point, or (x2, y2) when the exit is
                    // at or past the end. The int casts truncate toward zero.
                    if (t2 <= tt1)
                    {
                        if (t2 > 0.0)
                        {
                            if (tx > ty)
                            {
                                ix[ix_count++] = (int)tvtx;
                                iy[iy_count++] = (int)(y1 + (double)tx * dy);
                            }
                            else
                            {
                                ix[ix_count++] = (int)(x1 + (double)ty * dx);
                                iy[iy_count++] = (int)tvty;
                            }
                            pcount++;
                        }

                        if (tt1 >= 1.0)
                        {
                            ix[ix_count++] = x2;
                            iy[iy_count++] = y2;
                        }
                        else
                        {
                            if (ttx < tty)
                            {
                                ix[ix_count++] = (int)ttvtx;
                                iy[iy_count++] = (int)(y1 + ttx * dy);
                            }
                            else
                            {
                                ix[ix_count++] = (int)(x1 + tty * dx);
                                iy[iy_count++] = (int)ttvty;
                            }
                        }
                        pcount++;
                    }
                    else
                    {
                        if (tx > ty)
                        {
                            ix[ix_count++] = (int)tvtx;
                            iy[iy_count++] = (int)ttvty;
                        }
                        else
                        {
                            ix[ix_count++] = (int)ttvtx;
                            iy[iy_count++] = (int)tvty;
                        }
                        pcount++;
                    }
                }
            }
        }

        // At most three points are written. Example with a 0..10 rectangle and (-5, 5) to (5, 5):
        // tx = 0.5, ttx = 1.5, and ty and tty are huge, so (0, 5) and (5, 5) are written and 2 is
        // returned.
        return pcount;
    }

    // -------------------------------------------------------------------------
    public static bool ClipLineToBounds(int x1, int y1, int x2, int y2, Bounds2D @rec, ref int x1r, ref int y1r, int outcode1)
    {
        int outcode2;

        // outcode1 is read as the start's code. A left or right bit moves the start onto that edge
        // along the line, and a vertical segment, which cannot reach it, returns false.
        if ((outcode1 & (1 | 4)) != 0)
        {
            if (x1 == x2)
            {
                return false;
            }
            int x1_temp = ((outcode1 & 4) != 0) ? rec.left : rec.right;
            y1r = (int)(((double)(x1_temp - x1) * (y2 - y1)) / (x2 - x1) + y1);
            x1r = x1_temp;
        }

        // If no x bit was set, y1r keeps the caller's value. E.g. a 0..10 rectangle, (-5, 5) to
        // (5, 15) and outcode1 = 4 give (0, 10), which is not below bottom, so true is returned.
        outcode2 = LineClipper.ComputeEdgeCode(y1r, rec);
        if ((outcode2 & (2 | 8)) != 0)
        {
            if (y1 == y2)
            {
                return false;
            }
            int y1_temp = ((outcode2 & 8) != 0) ? rec.top : rec.bottom;
            x1r = (int)(((double)(y1_temp - y1) * (x2 - x1)) / (y2 - y1) + x1);
            y1r = y1_temp;
        }
        return true;
    }
}
