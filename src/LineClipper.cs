static class LineClipper {
    /* Same outcode for a Bounds2D rectangle (its fields left/top/right/bottom) */
    public static int ComputeOutcode(int x, int y, Bounds2D rec) {
        return ((x > rec.right) ? 1 : 0)
             | ((y > rec.bottom) ? 2 : 0)
             | ((x < rec.left) ? 4 : 0)
             | ((y < rec.top) ? 8 : 0);
    }
    /* Vertical part of the outcode for a Bounds2D rectangle */
    public static int ComputeEdgeCode(int y, Bounds2D rec) {
        return ((y > rec.bottom) ? 1 : 0) << 1 | ((y < rec.top) ? 1 : 0) << 3;
    }
    /* Compute the outcode for a point (ala Cohen&Sutherland) */
    public static int ComputeRegionCode(int x, int y, IntRect r) {
        // The bits are 1 right, 2 below, 4 left and 8 above. Below means y > Bottom, so y grows
        // downward. A point left of and above the rectangle gives 12; a point inside gives 0.
        int right=x>r.Right?1:0, below=y>r.Bottom?2:0;
        int left = x<r.Left?4:0, above = y<r.Top?8:0;
        return right|below|left|above;
    }
    /* Compute the vertical part of the outcode for a y coordinate */
    public static int ComputeEdgeCode(int y, IntRect r) {
        int below = y>r.Bottom?1:0;
        int above = y<r.Top?1:0;
        // The shifts move the bits to 2 and 8, matching ComputeRegionCode, so ClipSegment can test
        // both codes with the same mask.
        below<<=1; above<<=3;
        return below|above;
    }
    /* Clip one polygon edge to a rectangle (ala Liang&Barsky), the output
   vertices are appended to xs/ys, returns the number of vertices written */
    public static int ClipPolygonEdge(
        int x1, int y1,  // Input line
        int x2, int y2,
        IntRect r, int[] xs, int[] ys)  // Clipping rectangle, output vertices
    {
        int nx=0, ny=0;
        int count;
        double dx, dy, txIn, tyIn, xIn, yIn, tIn2;
        // A tiny nonzero delta keeps the division defined, and its sign picks which edges count as
        // entering.
        double eps=1e-30;
        dx=x2-x1;
        dy=y2-y1;
        count=0;
        if ( dx == 0.0 )  /* Check for vertical line, use small
   delta to prevent divide-by-zero */
            dx = x1>r.Left ? -eps : eps;
        if ( dy == 0.0 )  /* Similarly, check for horizontal */
            dy = y1>r.Top ? -eps : eps;
        double xOut;
        if ( dx > 0.0 )   {xIn = r.Left; xOut = r.Right;   }/* Figure out x limits*/
        else              {xIn = r.Right; xOut = r.Left;   }/* from direction */
        /* Similarly, figure out y  limits */
        double yOut;
        if ( dy > 0.0 )   {yIn = r.Top; yOut = r.Bottom;   }
        else              {yIn = r.Bottom; yOut = r.Top;   }
        /* Find the entering parameters */
        txIn = (xIn-x1)/dx;
        tyIn = (yIn-y1)/dy;
        double txOut, tyOut, tIn1;
        if (txIn<tyIn) {
            tIn1=txIn;tIn2=tyIn;
        } /* Order the entering parameters */
        else {
            tIn1=tyIn;tIn2=txIn;
        }
        // At most three vertices are written from index 0, so xs and ys need room for three.
        if ( tIn1<=1.0 ) {
            if ( 0.0< tIn1 ) { /* Turning vertex */
                xs[nx++] = (int) xIn;
                ys[ny++] = (int) yIn;
                count++;
            }
            if ( tIn2<=1.0 ) {
                txOut = (xOut-x1)/dx;
                tyOut = (yOut-y1)/dy;
                /* Whichever leaving intersection is closest i.e. smallest:*/
                double tOut1 = txOut<tyOut ? txOut : tyOut;
                if ( tIn2> 0.0 || tOut1 >0.0 )  {
                    if ( tIn2 <= tOut1 ) {  /* So at least part of line is visible */
                        if (tIn2> 0.0)  { /* Line enters the rectangle */
                            // The larger entering parameter names the edge crossed last, and that
                            // is where the entry point lies.
                            if ( txIn >tyIn )  {
                                xs[nx++] = (int) xIn;
                                ys[ny++]=(int) ( y1+txIn*dy);
                            }
                            else          {
                                xs[nx++] = (int) (x1+tyIn*dx);
                                ys[ny++]=(int) yIn;
                            }
                            count++;
                        }
                        if ( tOut1<1.0 ) {/* Find endpoint of segment*/
                            if ( txOut < tyOut ) {
                                xs[nx++] = (int) xOut;
                                ys[ny++]=(int) (y1+txOut*dy);
                            }
                            else {
                                xs[nx++]=(int) (x1+tyOut*dx);
                                ys[ny++]=(int) yOut;
                            }
                        }
                        else {
                            xs[nx++] = x2;  /* end point is*/
                            ys[ny++]=y2;  /* in clipping rectangle*/
                        }
                        count++;
                    }
                    else  {/* Otherwise line passes through a corner region */
                        // The corner on the side crossed last is emitted so the clipped polygon
                        // follows the border.
                        if ( txIn>tyIn )  {
                            xs[nx++] = (int) xIn;
                            ys[ny++]=(int) yOut;
                        }
                        else            {
                            xs[nx++] =(int) xOut;
                            ys[ny++]=(int) yIn;
                        }
                        count++;
                    }
                }
            }
        }
        return count;
    }
    /* Move a segment end onto the rectangle border, using the outcode of that
   end. Returns false if the segment is parallel to the edge to clip against */
    public static bool ClipSegment(
        int x1, int y1,  // Input line
        int x2, int y2,
        IntRect r, ref int outX, ref int outY, int code)  // Clipping rectangle, output point, outcode
    {
        int edge;
        // The x edge is clipped first. The vertical code is then recomputed from the new outY, so
        // outY must already hold this end's y when code has no x bits.
        if ((code&5)!=0) {  /* 5 = 4+1, x is left or right of the rectangle */
            if  ( x1==x2 ) return false;
            edge=(code&4)!=0?r.Left:r.Right;
            // Example: edge 0, segment (-10,0) to (10,20) gives outY = 10*20/20 + 0 = 10.
            outY=(int)((double)(edge-x1)*(double)(y2-y1)/(x2-x1)+y1);
            outX=edge;
        }
        // Moving onto a left or right edge changes y, so the old vertical bits no longer apply.
        code=ComputeEdgeCode(outY,r);
        if ((code&10) != 0) { /* 10 = 8+2, y is above or below the rectangle */
            if  ( y1==y2 ) return false;
            edge=(code&8)!=0?r.Top:r.Bottom;
            outX=(int)((double)(edge-y1)*(double)(x2-x1)/(y2-y1)+x1);
            outY=edge;
        }
        return true;
    }
}
