/*
 * Models a sphere as a center and radius and answers geometric queries on it: point containment, a
 * box test, and triangle tests on either a NodeBase or an Entity mesh face. The box test combines
 * IntersectsBoxCorners and IntersectsBoxEdges, and both rest on three classifiers that place the
 * center against an AxiralleToor plane. CloneCore copies both fields onto the object
 * base.CloneCore returns. CreateSpheres lays a row of spheres along a segment, their sizes
 * interpolated from one end to the other.
 */
using System.Collections.Generic;

/// <summary>
/// 球体
/// </summary>
internal sealed class Sphere : VisitorBase
{
    float radius;
    Vector3 center;

    public Sphere(Vector3 center,float radius) { SetRadius(radius); SetCenter(center); }
    public float GetRadius() { return this.radius; }
    public void SetRadius(float radius) { this.radius = radius; }
    public Vector3 GetCenter() { return this.center; }
    public void SetCenter(Vector3 center) { this.center = center; }
    public Sphere Clone6()
    {
        return (Sphere)this.CloneCore();
    }



    protected override VisitorBase CloneCore()
    {
        // The cast requires base.CloneCore to return an object whose runtime type is Sphere; the
        // setters then copy radius and center onto it.
        Sphere avwq = (Sphere)base.CloneCore();
        avwq.SetRadius(this.GetRadius());
        avwq.SetCenter(this.GetCenter());
        return avwq;
    }

    /// <summary>
    /// 空间点是否在这个球体内
    /// </summary>
    public override bool Contains(Vector3 poi)
    {
        Vector3 d = poi - GetCenter();
        // Squared lengths avoid a square root; the test is strict, so with center at the origin
        // and radius 2 the point (2,0,0) gives 4 < 4, false.
        return d.LengthSquared() < GetRadius() * GetRadius();
    }

    /// <summary>
    /// 球体是否与包围盒相交
    /// </summary>
    public override bool Intersects(BoundingBox2 tri)
    {
        // IntersectsBoxEdges runs only when IntersectsBoxCorners returns false.
        return IntersectsBoxCorners(tri) || IntersectsBoxEdges(tri);
    }

    /// <summary>
    /// 球体是否与这个三角形相交
    /// </summary>
    public override bool IntersectsTriangle(NodeBase tri)
    {
        // Checks run against r² without dividing by the normal's squared length, so the plane
        // offset is a true distance only when Direction is unit length.
        Vector3 normal = tri.Direction;

        Vector3 d = tri.Vertices[0] - this.GetCenter();
        Vector3 o = tri.Vertices[1] - this.GetCenter();
        Vector3 t = tri.Vertices[2] - this.GetCenter();

        float radius = this.GetRadius();
        float d_i = radius * radius;

        // Plane condition. Example: normal (0,0,1), r = 1, d = (0,0,2) gives 4 > 1, so true is
        // returned.
        if (Vector3.Dot(d, normal) * Vector3.Dot(d, normal) > radius * radius)
        {
            // 投影到面法向量上距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        float dd = Vector3.Dot(d, d);
        float dot_do = Vector3.Dot(d, o);
        float dot_dt = Vector3.Dot(d, t);
        float oo = Vector3.Dot(o, o);
        float dot_ot = Vector3.Dot(o, t);
        float tt = Vector3.Dot(t, t);

        // Vertex condition for d: d lies outside the sphere and both other vertices project past d
        // along d. Example with r = 1, d = (2,0,0), o = (3,1,0), t = (3,-1,0): 4 > 1, 6 > 4, 6 >
        // 4, so true is returned.
        bool x_0_norm = (dd > d_i);
        bool x_0_o = (dot_do > dd);
        bool x_0_t = (dot_dt > dd);
        if (x_0_norm && x_0_o && x_0_t)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        // Same vertex condition with o as the apex.
        bool x_o_norm = (oo > d_i);
        bool x_o_d = (dot_do > oo);
        bool x_o_t = (dot_ot > oo);
        if (x_o_norm && x_o_d && x_o_t)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        // Same again with t; x_t_d2 compares o·t against t·t.
        bool x_t_norm = (tt > d_i);
        bool x_t_d = (dot_dt > tt);
        bool x_t_d2 = (dot_ot > tt);
        if (x_t_norm && x_t_d && x_t_d2)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        // Edges run d→o, o→t, t→d; the *_do, *_dt, *_d scalars are each start vertex dotted with
        // its edge, and the cc_* values are squared edge lengths.
        Vector3 dd_x_do = o - d;
        Vector3 do_x_dt = t - o;
        Vector3 dt_x_d = d - t;
        float dd_x_do_do = dot_do - dd;
        float do_x_dt_dt = dot_ot - oo;
        float dt_x_d_d = dot_dt - tt;
        float cc_dd_x_do = Vector3.Dot(dd_x_do, dd_x_do);
        float cc_do_x_dt = Vector3.Dot(do_x_dt, do_x_dt);
        float cc_dt_x_d = Vector3.Dot(dt_x_d, dt_x_d);
        // Each is the point on an edge's line closest to the center, scaled by the squared edge
        // length to avoid division; the m* vectors are the opposite vertex, scaled alike, minus
        // that point.
        Vector3 D_x_dd_x_do = d * cc_dd_x_do - dd_x_do_do * dd_x_do;
        Vector3 O_x_do_x_dt = o * cc_do_x_dt - do_x_dt_dt * do_x_dt;
        Vector3 T_x_dt_x_d = t * cc_dt_x_d - dt_x_d_d * dt_x_d;
        Vector3 mD_x_dd_x_do = t * cc_dd_x_do - D_x_dd_x_do;
        Vector3 mO_x_do_x_dt = d * cc_do_x_dt - O_x_do_x_dt;
        Vector3 mT_x_dt_x_d = o * cc_dt_x_d - T_x_dt_x_d;

        // An edge condition holds when that line lies farther than r from the center and the
        // opposite vertex sits on the far side of it; any one returns true.
        bool x_x_norm_d_x_do = Vector3.Dot(D_x_dd_x_do, D_x_dd_x_do) > d_i * cc_dd_x_do * cc_dd_x_do && Vector3.Dot(D_x_dd_x_do, mD_x_dd_x_do) > 0;
        bool x_x_norm_o_x_dt = Vector3.Dot(O_x_do_x_dt, O_x_do_x_dt) > d_i * cc_do_x_dt * cc_do_x_dt && Vector3.Dot(O_x_do_x_dt, mO_x_do_x_dt) > 0;
        bool x_x_norm_t_x_d = Vector3.Dot(T_x_dt_x_d, T_x_dt_x_d) > d_i * cc_dt_x_d * cc_dt_x_d && Vector3.Dot(T_x_dt_x_d, mT_x_dt_x_d) > 0;

        if (x_x_norm_d_x_do || x_x_norm_o_x_dt || x_x_norm_t_x_d)
        {
            // 投影到边缘距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        return false;
    }

    /// <summary>
    /// 球体是否与这个三角形相交
    /// </summary>
    public override bool IntersectsTriangle(Entity tri)
    {
        // Same seven conditions in the same order as the NodeBase overload; only the normal and
        // corners come from the mesh face at tri.Index.
        Vector3 normal = tri.Mesh.GetLocalFaceNormal(tri.Index);

        Vector3 d = tri.Mesh.GetCornerPosition(tri.Index, 0) - this.GetCenter();
        Vector3 o = tri.Mesh.GetCornerPosition(tri.Index, 1) - this.GetCenter();
        Vector3 t = tri.Mesh.GetCornerPosition(tri.Index, 2) - this.GetCenter();

        float radius = this.GetRadius();
        float d_i = radius * radius;

        if (Vector3.Dot(d, normal) * Vector3.Dot(d, normal) > radius * radius)
        {
            // 投影到面法向量上距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        float dd = Vector3.Dot(d, d);
        float dot_do = Vector3.Dot(d, o);
        float dot_dt = Vector3.Dot(d, t);
        float oo = Vector3.Dot(o, o);
        float dot_ot = Vector3.Dot(o, t);
        float tt = Vector3.Dot(t, t);

        bool x_0_norm = (dd > d_i);
        bool x_0_o = (dot_do > dd);
        bool x_0_t = (dot_dt > dd);
        if (x_0_norm && x_0_o && x_0_t)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        bool x_o_norm = (oo > d_i);
        bool x_o_d = (dot_do > oo);
        bool x_o_t = (dot_ot > oo);
        if (x_o_norm && x_o_d && x_o_t)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        bool x_t_norm = (tt > d_i);
        bool x_t_d = (dot_dt > tt);
        bool x_t_d2 = (dot_ot > tt);
        if (x_t_norm && x_t_d && x_t_d2)
        {
            // 投影到三个顶点中任何一个顶点 距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        Vector3 dd_x_do = o - d;
        Vector3 do_x_dt = t - o;
        Vector3 dt_x_d = d - t;
        float dd_x_do_do = dot_do - dd;
        float do_x_dt_dt = dot_ot - oo;
        float dt_x_d_d = dot_dt - tt;
        float cc_dd_x_do = Vector3.Dot(dd_x_do, dd_x_do);
        float cc_do_x_dt = Vector3.Dot(do_x_dt, do_x_dt);
        float cc_dt_x_d = Vector3.Dot(dt_x_d, dt_x_d);
        Vector3 D_x_dd_x_do = d * cc_dd_x_do - dd_x_do_do * dd_x_do;
        Vector3 O_x_do_x_dt = o * cc_do_x_dt - do_x_dt_dt * do_x_dt;
        Vector3 T_x_dt_x_d = t * cc_dt_x_d - dt_x_d_d * dt_x_d;
        Vector3 mD_x_dd_x_do = t * cc_dd_x_do - D_x_dd_x_do;
        Vector3 mO_x_do_x_dt = d * cc_do_x_dt - O_x_do_x_dt;
        Vector3 mT_x_dt_x_d = o * cc_dt_x_d - T_x_dt_x_d;

        bool x_x_norm_d_x_do = Vector3.Dot(D_x_dd_x_do, D_x_dd_x_do) > d_i * cc_dd_x_do * cc_dd_x_do && Vector3.Dot(D_x_dd_x_do, mD_x_dd_x_do) > 0;
        bool x_x_norm_o_x_dt = Vector3.Dot(O_x_do_x_dt, O_x_do_x_dt) > d_i * cc_do_x_dt * cc_do_x_dt && Vector3.Dot(O_x_do_x_dt, mO_x_do_x_dt) > 0;
        bool x_x_norm_t_x_d = Vector3.Dot(T_x_dt_x_d, T_x_dt_x_d) > d_i * cc_dt_x_d * cc_dt_x_d && Vector3.Dot(T_x_dt_x_d, mT_x_dt_x_d) > 0;

        if (x_x_norm_d_x_do || x_x_norm_o_x_dt || x_x_norm_t_x_d)
        {
            // 投影到边缘距离已经大于球体的半径

            // 那么就认为此球体与三角形不相交
            return true;
        }

        return false;
    }

    /// <summary>
    /// 绕原点的法向量反方向
    /// </summary>
    public bool IsOutsideNegativePlane(AxiralleToor po)
    {
        // For a finite ProjectOffset value v, exactly one classifier holds: v > r is outside, v <
        // −r outside on the negative side, and −r ≤ v ≤ r, boundaries included, within.
        float dis = -po.ProjectOffset(this.GetCenter());

        return dis > this.GetRadius();
    }

    /// <summary>
    /// 绕原点的法向量上方
    /// </summary>
    public bool IsOutsidePlane(AxiralleToor po)
    {
        float dis = po.ProjectOffset(this.GetCenter());

        return dis > this.GetRadius();
    }

    /// <summary>
    /// 绕原点的法向量上
    /// </summary>
    public bool IsWithinPlane(AxiralleToor po)
    {
        float dis = System.MathF.Abs(po.ProjectOffset(this.GetCenter()));

        return dis <= this.GetRadius();
    }

    public bool IntersectsBoxEdges(BoundingBox2 tet)
    {
        // Normals −Y and +Y through the min and max corners are named x_near and x_far; −X and +X
        // are y_near and y_far.
        AxiralleToor x_near = new AxiralleToor(-1.0f * Vector3.UnitY, tet.GetMin());
        AxiralleToor x_far = new AxiralleToor(Vector3.UnitY, tet.GetMax());
        AxiralleToor y_near = new AxiralleToor(-1.0f * Vector3.UnitX, tet.GetMin());
        AxiralleToor y_far = new AxiralleToor(Vector3.UnitX, tet.GetMax());
        AxiralleToor z_near = new AxiralleToor(-1.0f * Vector3.UnitZ, tet.GetMin());
        AxiralleToor z_far = new AxiralleToor(Vector3.UnitZ, tet.GetMax());

        // Returns false at the first plane where the center is not beyond r on the negative side,
        // so true needs all six.
        if (!IsOutsideNegativePlane(x_near) || !IsOutsideNegativePlane(x_far))
        {
            return false;
        }
        if (!IsOutsideNegativePlane(y_near) || !IsOutsideNegativePlane(y_far))
        {
            return false;
        }
        if (!IsOutsideNegativePlane(z_near) || !IsOutsideNegativePlane(z_far))
        {
            return false;
        }

        return true;
    }

    public bool IntersectsBoxCorners(BoundingBox2 tet)
    {
        AxiralleToor x_near = new AxiralleToor(-1.0f * Vector3.UnitY, tet.GetMin());
        AxiralleToor x_far = new AxiralleToor(Vector3.UnitY, tet.GetMax());
        AxiralleToor y_near = new AxiralleToor(-1.0f * Vector3.UnitX, tet.GetMin());
        AxiralleToor y_far = new AxiralleToor(Vector3.UnitX, tet.GetMax());
        AxiralleToor z_near = new AxiralleToor(-1.0f * Vector3.UnitZ, tet.GetMin());
        AxiralleToor z_far = new AxiralleToor(Vector3.UnitZ, tet.GetMax());

        bool nx_far = !IsOutsidePlane(x_far);
        bool ny_far = !IsOutsidePlane(y_far);
        bool nx_near = !IsOutsidePlane(x_near);
        bool ny_near = !IsOutsidePlane(y_near);
        bool nz_far = !IsOutsidePlane(z_far);
        bool nz_near = !IsOutsidePlane(z_near);

        // Each test takes a plane the sphere straddles and requires the center not outside any
        // plane of the other two pairs.
        if (IsWithinPlane(z_far) && nx_far && ny_far && nx_near && ny_near)
        {
            return true;
        }
        if (IsWithinPlane(z_near) && nx_far && ny_far && nx_near && ny_near)
        {
            return true;
        }

        if (IsWithinPlane(y_near) && nz_far && nz_near && nx_near && nx_far)
        {
            return true;
        }
        if (IsWithinPlane(y_far) && nz_far && nz_near && nx_near && nx_far)
        {
            return true;
        }

        if (IsWithinPlane(x_near) && nz_far && nz_near && ny_near && ny_far)
        {
            return true;
        }
        if (IsWithinPlane(x_far) && nz_far && nz_near && ny_near && ny_far)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 基于一个球心 在一个矢量上摆放球体
    /// </summary>
    public static List<Sphere> CreateSpheres(Vector3 p0, Vector3 p1, float radius, float radius1, float offset, float end_offset)
    {
        float length = (p0 - p1).Length();//向量长度
        Vector3 direction = (p1 - p0).Normalized();//方向(单位矢量)
        List<Sphere> poss = new List<Sphere>();
        // Distances run from p0: the first center sits (0.5 + offset) × radius along the segment,
        // and centers stop before length − (0.5 + end_offset) × radius1.
        float start = (0.5f + offset) * radius;
        float limit = length - (0.5f + end_offset) * radius1;

        // Every step advances by radius, not by the interpolated size.
        for (float i = start; i < limit; i += radius)
        {
            Vector3 poen = p0 + i * direction;

            // Linear in i / length from radius toward radius1, halved for the sphere's radius.
            // Example: p0 = (0,0,0), p1 = (10,0,0), radius 2, radius1 4, offsets 0: centers at x =
            // 1, 3, 5, 7 with radii 1.1, 1.3, 1.5, 1.7.
            float curr_value = radius + (radius1 - radius) * (i / length);
            Sphere qiu = new Sphere(poen, curr_value / 2);

            poss.Add(qiu);
        }

        return poss;
    }
}
