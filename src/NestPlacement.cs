/*
 * Finds a position for a piece box inside a container, measured against an anchor point picked
 * from the container by the origin setting. The constructor recentres the piece on zero and sets
 * the anchor; Nest grows the piece by the margin, places it at the anchor via ComputeOrigin, and
 * returns that position if no obstacle overlaps it. Otherwise it tries fitting a piece quadrant
 * onto every corner and midpoint of every obstacle, keeping the overlap-free candidate nearest the
 * anchor, and candidates passing the Piece.Contains(Container) test win over the others. The piece
 * is left moved to the returned position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

// ========================================================================================
internal sealed class NestPlacement
{
    //========================================================================================
    public BoundingBox3 Piece;
    public BoundingBox3 Container;
    /// <summary>
    /// Read without a null check in Nest, so it must be a list, possibly empty.
    /// </summary>
    public List<BoundingBox3> Obstacles;
    public Vec3 Anchor;
    public FCore.pelleria.NestOrigin Origin;
    /// <summary>
    /// Grown onto the piece by Inflate at the start of Nest, before any overlap test.
    /// </summary>
    public float Margin;


    public NestPlacement(BoundingBox3 piece, List<BoundingBox3> obstacles, BoundingBox3 container, FCore.pelleria.NestOrigin origin, float margin)
    {
        this.Obstacles = obstacles;
        this.Piece = piece;
        this.Piece.MoveCenterTo(Vec3.Zero);
        this.Container = container;
        this.Margin = margin;

        this.Origin = origin;

        // Corner index follows the origin name: 0 left-bottom, 1 bottom-right, 2 right-top, 3
        // top-left; any other origin leaves Anchor at its default.
        if (origin == FCore.pelleria.NestOrigin.Center)
        {
            Anchor = container.Center;
        }
        else if (origin == FCore.pelleria.NestOrigin.LeftBottom)
        {
            Anchor = container.Corners[0];
        }
        else if (origin == FCore.pelleria.NestOrigin.BottomRight)
        {
            Anchor = container.Corners[1];
        }
        else if (origin == FCore.pelleria.NestOrigin.RightTop)
        {
            Anchor = container.Corners[2];
        }
        else if (origin == FCore.pelleria.NestOrigin.TopLeft)
        {
            Anchor = container.Corners[3];
        }
    }

    /// <summary>
    /// Returns what MoveCenterTo or GetQuadrantCenter gives for the anchor, using the same quadrant
    /// index as the corner chosen in the constructor; an unmatched origin returns Vec3.Zero.
    /// </summary>
    public Vec3 ComputeOrigin()
    {
        Vec3 gl = Vec3.Zero;

        if (Origin == FCore.pelleria.NestOrigin.Center)
        {
            gl = this.Piece.MoveCenterTo(Anchor);
        }
        else if (Origin == FCore.pelleria.NestOrigin.LeftBottom)
        {
            gl = this.Piece.GetQuadrantCenter(Anchor, 0);
        }
        else if (Origin == FCore.pelleria.NestOrigin.BottomRight)
        {
            gl = this.Piece.GetQuadrantCenter(Anchor, 1);
        }
        else if (Origin == FCore.pelleria.NestOrigin.RightTop)
        {
            gl = this.Piece.GetQuadrantCenter(Anchor, 2);
        }
        else if (Origin == FCore.pelleria.NestOrigin.TopLeft)
        {
            gl = this.Piece.GetQuadrantCenter(Anchor, 3);
        }

        return gl;
    }

    public Vec3 Nest()
    {
        this.Piece.Inflate(Margin);

        Vec3 gl = ComputeOrigin();

        // Both early exits keep the first placement; the 0.001 value is the tolerance passed to
        // every overlap test.
        if (Obstacles.Count == 0) return gl;

        if (Obstacles.Where(o => o.Intersects(Piece, 0.001f)).Count() == 0) return gl;

        // Two independent nearest searches: minz/minax for candidates passing the Contains test,
        // miny/minay for the rest.
        float minz = Single.MaxValue; Vec3 minax = new Vec3(Single.MaxValue); bool minfind = false;
        float miny = Single.MaxValue; Vec3 minay = new Vec3(Single.MaxValue); bool minfindy = false;

        foreach (BoundingBox3 o in Obstacles)
        {
            List<Vec3> ol = new List<Vec3>();
            ol.AddRange(o.Corners);
            ol.AddRange(o.Midpoints);

            foreach (Vec3 skx in ol)
            {
                for (var m = 0; m < this.Piece.Corners.Count; m++)
                {
                    // The return value is discarded; the checks below read the piece's state after
                    // this call.
                    this.Piece.GetQuadrantCenter(skx, m);

                    if (Obstacles.Where(or => or.Intersects(Piece, 0.001f)).Count() == 0)
                    {
                        if (this.Piece.Contains(Container))
                        {
                            Vec3 glk = Anchor - this.Piece.Center;

                            float lmz = glk.Length();
                            if (lmz < minz)
                            {
                                minz = lmz; minax = this.Piece.Center;
                                minfind = true;
                            }
                        }
                        else
                        {
                            Vec3 glkz = Anchor - this.Piece.Center;
                            float lmz = glkz.Length();
                            if (lmz < miny)
                            {
                                miny = lmz; minay = this.Piece.Center;
                                minfindy = true;
                            }
                        }
                    }
                }
            }
        }

        // A candidate passing the Contains test is taken even when one failing it lies closer;
        // only X and Y of the winner are kept.
        if (minfind)
        {
            gl = new Vec3(minax.X, minax.Y);
        }
        else if (minfindy)
        {
            gl = new Vec3(minay.X, minay.Y);
        }

        // Recentring before translating puts the piece exactly at gl; if no candidate was found,
        // gl is still the ComputeOrigin result.
        this.Piece.MoveCenterTo(Vec3.Zero);
        this.Piece.Translate(gl);

        return gl;
    }
    //========================================================================================
}
