/*
 * Builds the triangle mesh for a base plate that sits under a model and keeps it as this item's
 * single child mesh. An outline comes from the caller or from ComputeBasePoints, which picks it by
 * plate type. GenerateGeometry offsets that outline into several rings and triangulates caps and
 * walls between them at heights taken from the model's base height and the plate height. It can
 * also punch a grid of round holes, cut drainage slots into a hollow plate by swapping triangles
 * along each inner edge, and add the model's name as text. A settings change rebuilds everything,
 * while rendering and transforms only dim, skip, rotate or slide the existing child meshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FCore.objects;

internal sealed class SupportBasePlate : ChildItem, IModelProvider
{
    /// <summary>
    /// Only SetContourMode writes this flag, and ComputeBasePoints calls it in its Contour_Beta
    /// branch. GetContourMode returns it unchanged.
    /// </summary>
    private bool outerWallsAvailable = false;

    /// <summary>
    /// Builds no geometry, so the children stay empty until GenerateGeometry runs.
    /// </summary>
    public SupportBasePlate()
    {
    }

    /// <summary>
    /// A plate for the model from the given outline (world X/Y); a null outline is computed from
    /// the settings' plate type.
    /// </summary>
    public SupportBasePlate(string name, RenderContext model, List<Vector2> outline, FSupportBasePlateSetting settings)
        : base(model, settings, name)
    {
        // Geometry must exist before ResetStyles, because ResetStyles only styles the children
        // that GenerateGeometry has just put in place.
        GenerateGeometry(outline);
        ResetStyles();
    }

    /// <summary>
    /// Zero means the depth marker records that this class adds no serialized values of its own
    /// after the base state.
    /// </summary>
    public short PropertyCount => 0;

    /// <summary>
    /// Writes the base state followed by the depth marker; ReadModel must consume them in the same
    /// order.
    /// </summary>
    public void LoadModel(IValueSetter wq)
    {
        // When IsSymmetryCheck is set, the base state is skipped and only this class's own property count is
        // written.
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.LoadModel(wq);
        }
        SerializationHelper.WriteDepthMarker(wq, PropertyCount);
    }

    /// <summary>
    /// Reading mirrors LoadModel, so both sides must check IsSymmetryCheck the same way.
    /// </summary>
    public void ReadModel(IValueReader r)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.ReadModel(r);
        }
        // The marker is read in both modes, matching the unconditional write in LoadModel.
        SerializationHelper.ReadDepthMarker(r);
    }
    public bool GetContourMode()
    {
        return outerWallsAvailable;
    }

    public void SetContourMode(bool available)
    {
        outerWallsAvailable = available;
    }

    public SupportBasePlate CloneSupport()
    {
        // The cast throws InvalidCastException if CreateCopy returns an object that is not a
        // SupportBasePlate.
        return (SupportBasePlate)CreateCopy();
    }

    protected override EditableObject CloneCore()
    {
        SupportBasePlate fSupportBaseplate = (SupportBasePlate)base.CloneCore();
        // Replaces whatever settings the base clone carries with the result of CreateInstance on
        // this plate's settings.
        fSupportBaseplate.StoreSettings(GetSettings().CreateInstance());
        return fSupportBaseplate;
    }

    public override void ResetStyles()
    {
        // The typed foreach casts each child to Mesh, so a child of another type throws
        // InvalidCastException here. SetAll(false) clears every gumball flag first, so only the
        // three flags set below stay on.
        foreach (Mesh mesh in this.GetChildren())
        {
            mesh.GumballStyle.SetAll(false);
            mesh.GumballStyle.Visible = true;
            mesh.GumballStyle.Active = true;
            mesh.GumballStyle.SnapAngle = true;
        }
    }

    /// <summary>
    /// Returns a 2D outline in world X/Y for the setting's plate type, or an empty list for any
    /// other type. For BuildPlate with a machine SizeX of 200 and an Offset of 1, sizeX is 100 − 2
    /// = 98, giving a rectangle from −98 to 98 centred on the origin. posExtra is only set by the
    /// contour branch and later decides the simplification tolerance.
    /// </summary>
    public List<Vector2> ComputeBasePoints(FSupportBasePlateSetting setting, BoundingBox buildPlateOffsets)
    {
        List<Vector2> ret = new List<Vector2>();
        float posExtra = 0f;
        if (setting.Type == BasePlateType.Contour_Beta)
        {
            // Only the first contour returned is used; if none come back, ret stays empty.
            List<List<Vector2>> contour = GetModel().GetBaseOutline(true, false, out var hasFrenToExclude, out posExtra, 256);
            if (contour.Count > 0)
            {
                ret = contour[0];
            }
            SetContourMode(hasFrenToExclude);
        }
        else if (setting.Type == BasePlateType.Square)
        {
            ret.Add(new Vector2(buildPlateOffsets.GetMin().X, buildPlateOffsets.GetMin().Y));
            ret.Add(new Vector2(buildPlateOffsets.GetMax().X, buildPlateOffsets.GetMin().Y));
            ret.Add(new Vector2(buildPlateOffsets.GetMax().X, buildPlateOffsets.GetMax().Y));
            ret.Add(new Vector2(buildPlateOffsets.GetMin().X, buildPlateOffsets.GetMax().Y));
        }
        else if (setting.Type == BasePlateType.BuildPlate)
        {
            float sizeX = AppSettings.GetSelectedMachine().SizeX / 2f - 2f * setting.Offset;
            float sizeY = AppSettings.GetSelectedMachine().SizeY / 2f - 2f * setting.Offset;
            ret.Add(new Vector2(0f - sizeX, 0f - sizeY));
            ret.Add(new Vector2(sizeX, 0f - sizeY));
            ret.Add(new Vector2(sizeX, sizeY));
            ret.Add(new Vector2(0f - sizeX, sizeY));
        }
        else if (setting.Type == BasePlateType.Axis)
        {
            // The radius is the larger half-extent of the box. For a 40 × 20 box it is 20, so the
            // circle reaches the ends of the long axis but leaves the box corners outside it.
            float num9 = Math.Max(buildPlateOffsets.GetMax().X - buildPlateOffsets.Center().X, buildPlateOffsets.GetMax().Y - buildPlateOffsets.Center().Y);
            Vector3 center = buildPlateOffsets.Center();
            ret = GeometryUtil.MakeCircle(center.Xy(), num9, 32, splitLines: true);
        }
        else if (setting.Type == BasePlateType.OutsideCircle)
        {
            // The radius is the half-diagonal, so the circle passes through the box corners. For a
            // 40 × 20 box, half-size (20, 10) gives about 22.36.
            Vector3 halfSize = buildPlateOffsets.GetMax() - buildPlateOffsets.Center();
            float radius = halfSize.Xy().Length();
            Vector3 center = buildPlateOffsets.Center();
            ret = GeometryUtil.MakeCircle(center.Xy(), radius, 32, splitLines: true);
        }
        if (setting.ExtraOffset != 0f)
        {
            // The offset result is kept only when it has more than three points. If OffsetOutline
            // throws, the outline stays as it was before the offset.
            try
            {
                List<Vector2> list = GeometryUtil.OffsetOutline(ret, setting.ExtraOffset);
                if (list.Count > 3)
                {
                    ret = list;
                }
            }
            catch (Exception)
            {
            }
        }

        // Tolerance defaults to 1% of the larger box side, e.g. 1.5 for a 150 × 80 box. A positive
        // posExtra of 0.4 replaces it with 0.8, whatever the box size.
        float tolerance = Math.Max(buildPlateOffsets.Size().X, buildPlateOffsets.Size().Y) / 100f;
        if (posExtra > 0f)
        {
            tolerance = 2f * posExtra;
        }
        ret = PathGeometry.SimplifyPath(ret, tolerance);
        // When IsCounterClockwise returns false, the point order is reversed, so every outline leaves here with
        // one consistent winding.
        if (!GeometryUtil.IsCounterClockwise(ret))
        {
            ret.Reverse();
        }

        return ret;
    }

    /// <summary>
    /// Returns the model's secondary box measured without the first SupportBasePlate child, so an
    /// existing plate does not enlarge the box that the new plate is sized from.
    /// </summary>
    private BoundingBox SimulateOutterWallsOnTheirOwnPlate()
    {
        BoundingBox boundingBoxOfSelected = this.GetModel().GetSecondaryBox();
        if (this.GetModel().GetChildren().Any((ChildItem g) => g is SupportBasePlate))
        {
            // don't let the other baseplate join the bounding box by temporarily removing it
            var baseplate = (SupportBasePlate)this.GetModel().GetChildren().FirstOrDefault((ChildItem g) => g is SupportBasePlate);
            // Only the first plate found is removed; any further plates stay in the list while the
            // boxes are refreshed.
            this.GetModel().GetChildren().Remove(baseplate);

            this.GetModel().RefreshBoxes();
            boundingBoxOfSelected = this.GetModel().GetSecondaryBox();

            // The plate goes back into the children list after the box has been read.
            this.GetModel().GetChildren().Add(baseplate);
        }

        return boundingBoxOfSelected;
    }

    /// <summary>
    /// Lays a grid of 12-segment circles over an outline shrunk from inner by 0.6 × holeDiameter,
    /// keeping only the circles that lie fully inside inner. The returned rings are added to the
    /// cap polygons in GenerateGeometry, where they become holes.
    /// </summary>
    private List<List<Vector2>> GenerateHoles(List<Vector2> pts, List<Vector2> inner, float holeDiameter)
    {
        List<Vector2> pts2 = GeometryUtil.OffsetOutline(inner, -holeDiameter * 0.6f);

        List<List<Vector2>> squaresInExcludingHoles = new List<List<Vector2>>();
        List<List<Vector2>> squares = new List<List<Vector2>>();
        // An outline that shrank to fewer than three points cannot hold holes, so an empty list is
        // returned.
        if (pts2.Count < 3)
        {
            return squaresInExcludingHoles;
        }
        float right = pts2.Max((Vector2 p) => p.X);
        Vector2 max = new Vector2(right, pts2.Max((Vector2 p) => p.Y));
        Vector2 min = new Vector2(pts2.Min((Vector2 p) => p.X), pts2.Min((Vector2 p) => p.Y));
        Vector2 extent = max - min;
        // The grid step is the larger of 1/20 of the extent and twice the diameter. For an extent
        // of 100 × 40 with diameter 3, X uses max(5, 6) = 6 and Y uses max(2, 6) = 6.
        float num = Math.Max(extent.X / 20f, holeDiameter * 2f);
        float num2 = Math.Max(extent.Y / 20f, holeDiameter * 2f);
        for (float num3 = min.X; num3 < max.X; num3 += num)
        {
            for (float num4 = min.Y; num4 < max.Y; num4 += num2)
            {
                // Only grid points not classified 'o' against the shrunk outline get a candidate
                // circle of radius holeDiameter / 2.
                if (GeometryUtil.ClassifyPoint(pts2, new Vector2(num3, num4)) != 'o')
                {
                    squares.Add(GeometryUtil.MakeCircle(new Vector2(num3, num4), holeDiameter / 2f, 12, splitLines: false));
                }
            }
        }
        foreach (List<Vector2> item in squares)
        {
            bool flag = true;
            foreach (Vector2 p2 in item)
            {
                // A single vertex not classified 'i' against inner rejects the whole circle.
                if (GeometryUtil.ClassifyPoint(inner, p2) != 'i')
                {
                    flag = false;
                }
            }
            if (flag)
            {
                squaresInExcludingHoles.Add(item);
            }
        }

        return squaresInExcludingHoles;
    }

    /// <summary>
    /// Builds the full plate mesh from pts, or from ComputeBasePoints when pts is null. If any step
    /// inside the main try throws, a plain box-shaped plate with no holes, slots or text is built
    /// instead. In both cases the finished triangles replace all children as one FaceMesh.
    /// </summary>
    public void GenerateGeometry(List<Vector2> pts)
    {
        List<Triangle> list = new List<Triangle>();
        FSupportBasePlateSetting fSupportBasePlateSetting = (FSupportBasePlateSetting)GetSettings();
        BoundingBox boundingBoxOfSelected = SimulateOutterWallsOnTheirOwnPlate();
        Vector3 min = boundingBoxOfSelected.GetMin();
        Vector3 max = boundingBoxOfSelected.GetMax();
        // Three levels are used: the base, the mid-height and the top. With a base height of 0 and
        // a plate height of 4 they are 0, 2 and 4.
        float num = GetModel().GetBaseHeight();
        float num2 = GetModel().GetBaseHeight() + fSupportBasePlateSetting.Height / 2f;
        float num3 = GetModel().GetBaseHeight() + fSupportBasePlateSetting.Height;
        float drainageHoleLength = fSupportBasePlateSetting.DrainageHoleLength;
        pts = pts ?? ComputeBasePoints(fSupportBasePlateSetting, boundingBoxOfSelected);
        // The rings are offsets from pts. With an Offset of 1, list2 lies 2 outside pts, list3
        // lies 1 outside, pts2 lies 0.01 outside and the text anchor list4 lies 1.5 outside.
        List<Vector2> list2 = GeometryUtil.OffsetOutline(pts, 2f * fSupportBasePlateSetting.Offset);
        List<Vector2> list3 = GeometryUtil.OffsetOutline(list2, -fSupportBasePlateSetting.Offset);
        List<Vector2> pts2 = GeometryUtil.OffsetOutline(list2, -fSupportBasePlateSetting.Offset * 2f + 0.01f);
        List<Vector2> list4 = GeometryUtil.OffsetOutline(list2, -fSupportBasePlateSetting.Offset * 0.5f);
        GeometryUtil.IsCounterClockwise(pts);
        GeometryUtil.IsCounterClockwise(list2);
        GeometryUtil.IsCounterClockwise(list3);
        GeometryUtil.IsCounterClockwise(pts2);
        List<List<Vector2>> list5 = new List<List<Vector2>>();
        if (fSupportBasePlateSetting.AddHoles)
        {
            // Holes are cut only into the region bounded by pts2. Each hole ring is added to every
            // cap polygon list below so that the caps leave it open.
            list5 = GenerateHoles(pts, pts2, fSupportBasePlateSetting.HoleDiameter);
        }

        List<Triangle> headBottomInnerLines;
        List<Triangle> headBottomLines;
        List<Triangle> footTopLines;
        List<Triangle> headBottomWithHolesLines;
        List<Triangle> footWithHolesTopLines;
        try
        {
            List<List<Vector2>> polys = new List<List<Vector2>> { list2 };
            polys.AddRange(list5);
            List<List<Vector2>> polys2 = new List<List<Vector2>> { list3 };
            polys2.AddRange(list5);

            // Solid plate: a cap on list3 at the base, a cap on list2 at the top, and a wall
            // joining list2 at the top to list3 at the base.
            headBottomInnerLines = HatchBuilder.BuildCapTriangles(polys2, num, root: true);
            footTopLines = HatchBuilder.BuildCapTriangles(polys, num3, root: false);
            headBottomLines = HatchBuilder.BuildWallTriangles(list2, list3, num3, num, connectOuterPoints: true);
            // A hollow plate replaces the top cap with a cap on pts2 at mid-height. It adds a flat
            // ring between list2 and list3 at the top, plus a surface from list3 at the top down
            // to pts2 at mid-height.
            if (fSupportBasePlateSetting.Hollow)
            {
                List<List<Vector2>> polys3 = new List<List<Vector2>> { pts2 };
                polys3.AddRange(list5);
                footTopLines = HatchBuilder.BuildCapTriangles(polys3, num2, root: false);
                headBottomWithHolesLines = HatchBuilder.BuildWallTriangles(list2.ToList(), list3.ToList(), num3, num3, connectOuterPoints: false);
                footWithHolesTopLines = HatchBuilder.BuildWallTriangles(list3.ToList(), pts2.ToList(), num3, num2, connectOuterPoints: false);
                if (fSupportBasePlateSetting.AddDrainageHoles)
                {
                    ContourBuilder.FlattenToPlaneZ(pts2, num2);
                    ContourBuilder.FlattenToPlaneZ(list3, num3);
                    ContourBuilder.FlattenToPlaneZ(list2, num3);
                    ContourBuilder.FlattenToPlaneZ(list3, num);
                    // Each pts2 edge, including the closing edge from the last point back to index
                    // 0, can receive one drainage slot.
                    for (int i = 0; i < pts2.Count; i++)
                    {
                        int next = (i + 1) % pts2.Count;
                        float segmentLength = (pts2[next] - pts2[i]).Length();
                        Vector3 slotStart = new Vector3(pts2[i].X, pts2[i].Y, num2);
                        Vector3 slotEnd = new Vector3(pts2[next].X, pts2[next].Y, num2);
                        // Vertex matching uses 1/1000 of the larger box side, e.g. 0.15 for a 150
                        // × 80 box.
                        float tolerance = Math.Max(boundingBoxOfSelected.Size().X, boundingBoxOfSelected.Size().Y) / 1000f;
                        // Only edges longer than twice the slot length get a slot. With a slot
                        // length of 5, an edge must exceed 10.
                        if (!(segmentLength > 2f * drainageHoleLength))
                        {
                            continue;
                        }
                        Vector3 bottomPoint;
                        Vector3 innerFirst;
                        Vector3 innerSecond;
                        Vector3 wallFirst;
                        Vector3 wallSecond;
                        Vector3 outerFirst;
                        Vector3 outerSecond;
                        try
                        {
                            // Finds the mid-height cap triangle on this edge and takes its far
                            // vertex, which fans the new cap triangles below.
                            bottomPoint = footTopLines.FirstOrDefault((Triangle tri) => tri.IsNear(slotStart, tolerance) && tri.IsNear(slotEnd, tolerance)).FindFarVertex(slotStart, slotEnd, tolerance);
                            Triangle firstMatch = footWithHolesTopLines.FirstOrDefault((Triangle tri) => tri.IsNear(slotStart, tolerance) && tri.IsNear(slotEnd, tolerance));
                            // Each following step takes a triangle on the edge just found, reads
                            // its far vertex, and decides by distance which end of that edge it
                            // belongs to. It then finds the other corner through the neighbouring
                            // triangle on the same quad. This walks outward through three
                            // surfaces, giving the inner, wall and outer corner pairs.
                            Vector3 hit = firstMatch.FindFarVertex(slotStart, slotEnd, tolerance);
                            if ((hit - slotStart).Length() < (hit - slotEnd).Length())
                            {
                                innerFirst = hit;
                                // The InstanceId check keeps the first triangle from being matched
                                // again, so the second corner comes from the neighbouring triangle
                                // on the same edge.
                                Triangle other = footWithHolesTopLines.FirstOrDefault((Triangle tri) => tri.IsNear(innerFirst, tolerance) && tri.IsNear(slotEnd, tolerance) && tri.InstanceId != firstMatch.InstanceId);
                                innerSecond = other.FindFarVertex(slotEnd, innerFirst, tolerance);
                            }
                            else
                            {
                                innerSecond = hit;
                                Triangle other = footWithHolesTopLines.FirstOrDefault((Triangle tri) => tri.IsNear(innerSecond, tolerance) && tri.IsNear(slotStart, tolerance) && tri.InstanceId != firstMatch.InstanceId);
                                innerFirst = other.FindFarVertex(slotStart, innerSecond, tolerance);
                            }
                            Triangle secondMatch = headBottomWithHolesLines.FirstOrDefault((Triangle tri) => tri.IsNear(innerSecond, tolerance) && tri.IsNear(innerFirst, tolerance));
                            hit = secondMatch.FindFarVertex(innerSecond, innerFirst, tolerance);
                            if ((hit - innerSecond).Length() < (hit - innerFirst).Length())
                            {
                                wallFirst = hit;
                                Triangle other = headBottomWithHolesLines.FirstOrDefault((Triangle tri) => tri.IsNear(wallFirst, tolerance) && tri.IsNear(innerFirst, tolerance) && tri.InstanceId != secondMatch.InstanceId);
                                wallSecond = other.FindFarVertex(wallFirst, innerFirst, tolerance);
                            }
                            else
                            {
                                wallSecond = hit;
                                Triangle other = headBottomWithHolesLines.FirstOrDefault((Triangle tri) => tri.IsNear(wallSecond, tolerance) && tri.IsNear(innerSecond, tolerance) && tri.InstanceId != secondMatch.InstanceId);
                                wallFirst = other.FindFarVertex(wallSecond, innerSecond, tolerance);
                            }
                            Triangle thirdMatch = headBottomLines.FirstOrDefault((Triangle tri) => tri.IsNear(wallFirst, tolerance) && tri.IsNear(wallSecond, tolerance));
                            hit = thirdMatch.FindFarVertex(wallFirst, wallSecond, tolerance);
                            if ((hit - wallFirst).Length() < (hit - wallSecond).Length())
                            {
                                outerFirst = hit;
                                Triangle other = headBottomLines.FirstOrDefault((Triangle tri) => tri.IsNear(outerFirst, tolerance) && tri.IsNear(wallSecond, tolerance) && tri.InstanceId != thirdMatch.InstanceId);
                                outerSecond = other.FindFarVertex(outerFirst, wallSecond, tolerance);
                            }
                            else
                            {
                                outerSecond = hit;
                                Triangle other = headBottomLines.FirstOrDefault((Triangle tri) => tri.IsNear(outerSecond, tolerance) && tri.IsNear(wallFirst, tolerance) && tri.InstanceId != thirdMatch.InstanceId);
                                outerFirst = other.FindFarVertex(outerSecond, wallFirst, tolerance);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while locating corners skips this edge before any
                            // triangle is removed, so the mesh keeps its unslotted faces there.
                            continue;
                        }
                        // Every triangle touching the located edges is removed so that the slot
                        // triangles added below can replace them without overlapping.
                        footTopLines.RemoveAll((Triangle tri) => tri.IsNear(slotStart, tolerance) && tri.IsNear(slotEnd, tolerance));
                        footWithHolesTopLines.RemoveAll((Triangle tri) => tri.IsNear(slotStart, tolerance) && tri.IsNear(slotEnd, tolerance));
                        footWithHolesTopLines.RemoveAll((Triangle tri) => tri.IsNear(innerSecond, tolerance) && tri.IsNear(innerFirst, tolerance));
                        headBottomLines.RemoveAll((Triangle tri) => tri.IsNear(wallFirst, tolerance) && tri.IsNear(wallSecond, tolerance));
                        headBottomLines.RemoveAll((Triangle tri) => tri.IsNear(outerSecond, tolerance) && tri.IsNear(outerFirst, tolerance));
                        Vector3 vector = slotEnd - slotStart;
                        Vector3 vector2 = vector.Normalized();
                        Vector3 position = (slotEnd + slotStart) / 2f;
                        // The slot is centred on the edge midpoint and spans the slot length along
                        // it. For an edge from (0,0) to (20,0) with length 5, it runs from (7.5,0)
                        // to (12.5,0).
                        Vector3 holeStart = position - vector2 * 0.5f * drainageHoleLength;
                        Vector3 holeEnd = position + vector2 * 0.5f * drainageHoleLength;
                        // The second slot pair is centred between the midpoints of the two side
                        // edges of the inner quad and runs in that direction for the same length.
                        Vector3 vector3 = (slotEnd + innerSecond) / 2f;
                        Vector3 vector4 = (slotStart + innerFirst) / 2f;
                        vector = vector4 - vector3;
                        Vector3 vector5 = vector.Normalized();
                        Vector3 position2 = (vector4 + vector3) / 2f;
                        Vector3 wallHoleStart = position2 - vector5 * 0.5f * drainageHoleLength;
                        Vector3 wallHoleEnd = position2 + vector5 * 0.5f * drainageHoleLength;
                        // This pair lies 80% of the way toward the wall corners from the outer
                        // corners; the 0.2 pair below lies near the outer corners. Together they
                        // place the opening in the outer surface.
                        float ratio = 0.8f;
                        Vector3 vector25 = ratio * wallSecond + (1f - ratio) * outerSecond;
                        Vector3 vector26 = ratio * wallFirst + (1f - ratio) * outerFirst;
                        vector = vector25 - vector26;
                        Vector3 vector27 = vector.Normalized();
                        Vector3 position3 = (vector26 + vector25) / 2f;
                        Vector3 innerHoleStart = position3 - vector27 * 0.5f * drainageHoleLength;
                        Vector3 innerHoleEnd = position3 + vector27 * 0.5f * drainageHoleLength;
                        float ratio2 = 0.2f;
                        Vector3 vector28 = ratio2 * wallSecond + (1f - ratio2) * outerSecond;
                        Vector3 vector29 = ratio2 * wallFirst + (1f - ratio2) * outerFirst;
                        vector = vector29 - vector28;
                        Vector3 vector30 = vector.Normalized();
                        Vector3 position4 = (vector29 + vector28) / 2f;
                        Vector3 outerHoleStart = position4 - vector30 * 0.5f * drainageHoleLength;
                        Vector3 outerHoleEnd = position4 + vector30 * 0.5f * drainageHoleLength;
                        GeometryUtil.IsCounterClockwise(pts2);
                        // The three cap triangles replace the removed cap triangle, leaving the
                        // gap between holeStart and holeEnd open.
                        footTopLines.Add(new Triangle(bottomPoint, slotStart, holeStart));
                        footTopLines.Add(new Triangle(bottomPoint, holeStart, holeEnd));
                        footTopLines.Add(new Triangle(bottomPoint, holeEnd, slotEnd));
                        footWithHolesTopLines.Add(new Triangle(holeStart, slotStart, wallHoleEnd));
                        footWithHolesTopLines.Add(new Triangle(slotStart, innerFirst, wallHoleEnd));
                        footWithHolesTopLines.Add(new Triangle(wallHoleEnd, innerFirst, innerSecond));
                        footWithHolesTopLines.Add(new Triangle(wallHoleStart, wallHoleEnd, innerSecond));
                        footWithHolesTopLines.Add(new Triangle(innerSecond, slotEnd, wallHoleStart));
                        footWithHolesTopLines.Add(new Triangle(slotEnd, holeEnd, wallHoleStart));
                        // The new triangles in list join the cap opening, the opening in the inner
                        // surface and the two openings in the outer surface into a closed channel.
                        // They also refill the faces around it.
                        list.Add(new Triangle(holeStart, outerHoleStart, holeEnd));
                        list.Add(new Triangle(holeEnd, outerHoleStart, outerHoleEnd));
                        list.Add(new Triangle(holeStart, wallHoleEnd, outerHoleStart));
                        list.Add(new Triangle(wallHoleEnd, innerHoleEnd, outerHoleStart));
                        list.Add(new Triangle(holeEnd, outerHoleEnd, innerHoleStart));
                        list.Add(new Triangle(holeEnd, innerHoleStart, wallHoleStart));
                        list.Add(new Triangle(wallHoleStart, innerHoleStart, innerHoleEnd));
                        list.Add(new Triangle(wallHoleStart, innerHoleEnd, wallHoleEnd));
                        list.Add(new Triangle(wallFirst, innerHoleStart, outerFirst));
                        list.Add(new Triangle(innerHoleStart, outerHoleEnd, outerFirst));
                        list.Add(new Triangle(innerHoleEnd, wallSecond, outerHoleStart));
                        list.Add(new Triangle(outerHoleStart, wallSecond, outerSecond));
                        list.Add(new Triangle(wallFirst, innerHoleEnd, innerHoleStart));
                        list.Add(new Triangle(wallFirst, wallSecond, innerHoleEnd));
                        list.Add(new Triangle(outerFirst, outerHoleEnd, outerSecond));
                        list.Add(new Triangle(outerHoleEnd, outerHoleStart, outerSecond));
                    }
                }
                list.AddRange(headBottomWithHolesLines);
                list.AddRange(footWithHolesTopLines);
            }
            list.AddRange(headBottomLines);
            list.AddRange(headBottomInnerLines);
            list.AddRange(footTopLines);
            // Each hole gets a side wall from the base up to mid-height when hollow, or up to the
            // top when solid, matching the level of that plate's upper cap.
            foreach (List<Vector2> hole in list5)
            {
                if (fSupportBasePlateSetting.Hollow)
                {
                    List<Triangle> wallLines = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(hole, num2), ContourBuilder.FlattenToPlaneZ(hole, num), true);
                    list.AddRange(wallLines);
                }
                else
                {
                    List<Triangle> wallLines = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(hole, num3), ContourBuilder.FlattenToPlaneZ(hole, num), true);
                    list.AddRange(wallLines);
                }
            }
            // Text is added to list before the mesh is built, so it becomes part of the same
            // FaceMesh.
            if (fSupportBasePlateSetting.AddText)
            {
                DrawTextOnBasePlate(list, list4, fSupportBasePlateSetting.Height);
            }
        }
        catch (Exception)
        {
            // The fallback outline is the bounding box rectangle, offset into the same three rings
            // as the main path.
            pts = new List<Vector2>();
            pts.Add(new Vector2(min.X, min.Y));
            pts.Add(new Vector2(max.X, min.Y));
            pts.Add(new Vector2(max.X, max.Y));
            pts.Add(new Vector2(min.X, max.Y));
            list2 = GeometryUtil.OffsetOutline(pts, 2f * fSupportBasePlateSetting.Offset);
            list3 = GeometryUtil.OffsetOutline(list2, -fSupportBasePlateSetting.Offset);
            pts2 = GeometryUtil.OffsetOutline(list2, -fSupportBasePlateSetting.Offset * 2f + 0.01f);
            headBottomInnerLines = HatchBuilder.BuildCapTriangles(new List<List<Vector2>> { list3 }, num, root: true);
            footTopLines = HatchBuilder.BuildCapTriangles(new List<List<Vector2>> { list2 }, num3, root: false);
            headBottomLines = HatchBuilder.BuildWallTriangles(list2, list3, num3, num, connectOuterPoints: true);
            list = new List<Triangle>();
            list.AddRange(headBottomLines);
            list.AddRange(headBottomInnerLines);
            list.AddRange(footTopLines);
        }
        FaceMesh faceMesh = new FaceMesh(AppSettings.GetAppSettings().NodeColor, list);
        // Old children are cleared just before the new mesh is added, so the plate always ends
        // with exactly one child.
        ClearChildren();

        GetChildren().Add(faceMesh);
    }

    /// <summary>
    /// Builds one outline per character of the edited model name, scales them to a common height,
    /// lifts them, and places them along textAnchor. Their triangles are appended to linesForModel.
    /// Any exception, including the one Max throws on an empty name, is logged and no text is
    /// added.
    /// </summary>
    private void DrawTextOnBasePlate(List<Triangle> linesForModel, List<Vector2> textAnchor, float height)
    {
        string useableLetters = ResourceStrings.GetString(1582505178);
        try
        {
            List<TextOutline> list = new List<TextOutline>();
            string text = GetModel().ModelName.Replace(ResourceStrings.GetString(1582503163), string.Empty).Replace(' ', '-');
            for (int i = 0; i < text.Length; i++)
            {
                // Each glyph is built at 0.4 of the plate height before scaling.
                TextOutline letter = new TextOutline(text[i].ToString(), useableLetters, height * 0.4f);
                letter.BuildFromText();
                list.Add(letter);
            }
            float num = list.Max((TextOutline ft) => ft.GetMaxPoint().Y);
            float val = list.Min((TextOutline li) => li.GetMinPoint().Y);
            // The scale makes the tallest span across all glyphs 2 units. For a span from −0.2 to
            // 1.4, the factor is 2 / 1.6 = 1.25.
            float num2 = 2f / (num - val);
            List<TextOutline> list2 = new List<TextOutline>();
            foreach (TextOutline item in list)
            {
                // Invalid glyphs still count toward the height span above, but they are left out
                // of the placed text.
                if (item.IsValid())
                {
                    item.Scale(num2, num2, 1f);
                    // Each glyph is offset by 0.8 of the plate height; Math.Max keeps a negative
                    // height from giving a negative offset.
                    float num3 = 0.8f * height;
                    item.Offset(Math.Max(0.0f, num3));
                    list2.Add(item);
                }
            }
            foreach (TextOutline outline in TextOutline.Distribute(textAnchor, list2))
            {
                linesForModel.AddRange(outline.GetNodes());
            }
        }
        catch (Exception ex)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582396176) + ex.Message);
        }
    }

    /// <summary>
    /// Rebuilds the plate from the new settings with a fresh outline, since null makes
    /// GenerateGeometry call ComputeBasePoints.
    /// </summary>
    public override void OnSettingsChanged(FAttachedObjectSettings object_setttings)
    {
        // Settings must be stored first, because GenerateGeometry reads them through GetSettings.
        StoreSettings((FSupportBasePlateSetting)object_setttings);
        GenerateGeometry(null);

        ResetStyles();
        // Selection is cleared after the rebuild, because the old children were replaced.
        SetSelectionMask(0u);
    }

    public override void RenderItem()
    {
        // While the overlay is shown, nothing is drawn and opacity is left as it was.
        if (AppSettings.OverlayShown)
        {
            return;
        }
        // With a negative value here, the first mesh gets 0.3 instead of 1. When IsPickingPass is also set,
        // the base update is skipped.
        if (AppSettings.EyeOffset.Z < 0f)
        {
            if (this.GetChildren().Count > 0)
            {
                this.GetChildren().First().SetOpacity(0.3f);
            }
            if (AppSettings.IsPickingPass)
            {
                return;
            }
        }
        else if (this.GetChildren().Count > 0)
        {
            // Only the first child's opacity is changed; GenerateGeometry leaves exactly one
            // child.
            this.GetChildren().First().SetOpacity(1f);
        }

        base.RenderItem();
    }

    /// <summary>
    /// Resources are kept while the overlay is shown or the eye offset Z is negative, the same
    /// conditions under which RenderItem skips or dims.
    /// </summary>
    public override void ReleaseResources()
    {
        if (AppSettings.OverlayShown)
        {
            return;
        }
        if (AppSettings.EyeOffset.Z < 0f)
        {
            return;
        }

        base.ReleaseResources();
    }

    /// <summary>
    /// Only a rotation with deg non-zero and both direction values zero reaches the meshes. Every
    /// other transform leaves the plate where it is.
    /// </summary>
    public override void ApplyTransform(float x_dir, float z_dir, float deg, Vector3 center)
    {
        if (deg != 0f && x_dir == 0f && z_dir == 0f)
        {
            foreach (Mesh mesh in this.GetChildren())
            {
                mesh.ApplyTransform(x_dir, z_dir, deg, center, false);
            }
        }
    }

    /// <summary>
    /// Moves the meshes in X and Y only; zValue is ignored and 0 is passed for Z, so the plate
    /// keeps its height.
    /// </summary>
    public override void Translate(float mouseX, float mouseY, float zValue)
    {
        if (mouseX != 0f || mouseY != 0f)
        {
            foreach (Mesh mesh in this.GetChildren())
            {
                mesh.Translate(mouseX, mouseY, 0f);
            }
        }
    }
}
