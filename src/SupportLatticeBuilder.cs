/*
 * Builds a support lattice under a model as beam nodes joined by connections. Each support point
 * gets a short tip segment, which is tied to every nearby column of an x/y grid laid over the
 * model's primary box. Columns are indexed by level in z from the base height. Missing lower
 * levels are filled in, each used column is chained down to a cone foot, and neighbouring columns
 * are cross-braced under the diagonal, alternating and spacing settings.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FSupportLattice)]
internal sealed class SupportLatticeBuilder : Bendable, IModelProvider
{
    public SupportLatticeBuilder()
    {
    }

    /// <summary>
    /// A lattice for the model supporting the given points (with their surface normals); it keeps
    /// its own copy of the settings.
    /// </summary>
    public SupportLatticeBuilder(string name, List<Vector3> supportPoints, List<Vector3> normals, RenderContext model, FSupportLatticeSettings settings)
        : base(model, settings.Clone(), name, true)
    {
        // The base constructor already holds the cloned settings at this point, so
        // GenerateSupports reads the clone, and the new builder already contains its segments.
        GenerateSupports(supportPoints, normals);
    }

    /// <summary>
    /// Always 0; this is the count handed to SerializationHelper.ApplyDepth when writing.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            short config = 0;
            return config;
        }
    }
    public void LoadModel(IValueSetter cw)
    {
        // Base state is written only when SerializationHelper.IsSymmetryCheck is false, but ApplyDepth runs
        // in both cases.
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.LoadModel(cw);
        }
        SerializationHelper.ApplyDepth(cw, PropertyCount);
    }

    public void ReadModel(IValueReader cr)
    {
        // Same pattern as LoadModel: the base read is skipped when IsSymmetryCheck is set, and CaptureDepth
        // always runs.
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.ReadModel(cr);
        }
        SerializationHelper.CaptureDepth(cr);
    }
    /// <summary>
    /// Typed wrapper over CloneCore; the cast holds only if base.CloneCore creates an instance of
    /// this class.
    /// </summary>
    public SupportLatticeBuilder DuplicateLattice()
    {
        return (SupportLatticeBuilder)CloneCore();
    }
    protected override EditableObject CloneCore()
    {
        var clone = (SupportLatticeBuilder)base.CloneCore();
        // After base.CloneCore runs, the copy's settings are replaced by the result of
        // GetSettings().CreateInstance().
        clone.SetSettings(GetSettings().CreateInstance());
        return clone;
    }

    #region SupportRelated
    public void GenerateSupports(List<Vector3> supportPoints, List<Vector3> normals)
    {
        ResetCollections();
        var settings = (FSupportLatticeSettings)GetSettings();
        var start = GetModel().GetPrimaryBox().GetMin();
        var end = GetModel().GetPrimaryBox().GetMax();
        // onz is the z of level 0; column level k sits at onz + k * GridSizeZ, except for the
        // level-0 foot.
        var onz = GetModel().GetBaseHeight();

        List<ViewState> gridStarts = new List<ViewState>();
        int gridstep = 0;
        // Columns start one cell before the box minimum and stop once x reaches max + cell size,
        // so there is a border cell on each side. For example, min.x 0, max.x 10 and GridSizeX 5
        // give x = -5, 0, 5, 10. GridSizeX and GridSizeY must be positive for these loops to end.
        for (float x = start.x - settings.GridSizeX;
            x < end.x + settings.GridSizeX;
            x = x + settings.GridSizeX)
        {
            int i = 0;
            for (float y = start.y - settings.GridSizeY;
                y < end.y + settings.GridSizeY;
                y = y + settings.GridSizeY)
            {
                ViewState gridCell = new ViewState();
                gridCell.SetOffsetX(x);
                gridCell.SetOffsetY(y);
                // PageCount stores the cell's x index and FlagCount its y index; the bracing loop
                // finds neighbours by these indices, not by coordinates.
                gridCell.SetPageCount(gridstep);
                gridCell.SetFlagCount(i);
                gridStarts.Add(gridCell);
                i += 1;
            }
            gridstep += 1;
        }

        //First add supports
        int pointIndex = 0;
        foreach (Vector3 z in supportPoints)
        {
            Vector3 pp = z;
            // normals is read by the same index as supportPoints, so it needs at least as many
            // entries. The tip moves against the normal: point (0,0,10), normal (0,0,-1) and
            // TipContactDepth 0.5 give pp = (0,0,10.5).
            pp = pp - (settings.TipContactDepth * normals[pointIndex]);
            BeamNode v = new BeamNode(GetModel(), SegmentKind.Tip, pp, settings.DiameterTop, 0f, AnchorKind.None, 1.0f);
            // The second node sits straight below pp by six times DiameterTop, for example 2.4
            // below when DiameterTop is 0.4; the grid branches leave from this node.
            BeamNode p = new BeamNode(GetModel(), SegmentKind.Other
                , new Vector3(pp.x, pp.y, pp.z - 6 * settings.DiameterTop)
                , settings.Diameter, 0f, AnchorKind.None, 1.0f);
            Connection support2 = new Connection(LinkKind.Tip,
                v, p, settings.TipBeamDiameter,
                ToGeometryKind(settings.Type));
            AddSegment(support2);

            foreach (var gridStart in gridStarts)
            {
                // A point attaches to every column within one cell size on x and on y, inclusive.
                // With cells at 0, 5, 10, 15 and pp.x 7, only 5 and 10 match, so a point usually
                // feeds a 2x2 block, or 3x3 when it lies exactly on grid lines.
                if (Math.Abs(gridStart.GetOffsetX() - pp.x) <= settings.GridSizeX
                    && Math.Abs(gridStart.GetOffsetY() - pp.y) <= settings.GridSizeY)
                {
                    gridStart.SetIsEnabled(true);
                    // The level is at least two cell heights below the tip, truncated toward zero.
                    // With onz 0, GridSizeZ 2 and pp.z 9, the value is (9 - 4) / 2 = 2.5, which
                    // gives level 2 at z 4.
                    int gridZindex =
                        (int)((pp.z - onz - 2 * settings.GridSizeZ) / settings.GridSizeZ);
                    Vector3 np = new Vector3(
                        gridStart.GetOffsetX(), gridStart.GetOffsetY(),
                        onz + gridZindex * settings.GridSizeZ
                        );

                    BeamNode pa = null;
                    // A node already stored at this level is reused, so points that share a column
                    // and level meet in one node. A new level-0 node is a Cone foot at half
                    // FootHeight above onz with the foot diameters, and np is not used for it.
                    if (!gridStart.itemsById.TryGetValue(gridZindex, out pa))
                    {
                        if (gridZindex == 0)
                        {
                            pa = new BeamNode(GetModel(), SegmentKind.Cone,
                                new Vector3(
                                gridStart.GetOffsetX(), gridStart.GetOffsetY(),
                                onz + settings.FootHeight / 2), settings.DiameterFootTop,
                                settings.DiameterFootBottom, AnchorKind.None,
                                settings.Diameter);
                        }
                        else
                        {
                            pa = new BeamNode(GetModel(), SegmentKind.Other
                                , np
                                , settings.Diameter, 0f, AnchorKind.None, 1.0f)
                            ;
                        }
                    }

                    Connection support = new Connection(
                        LinkKind.Beam,
                        p,
                        pa, -1,
                        ToGeometryKind(settings.Type));

                    AddSegment(support);
                    if (!gridStart.itemsById.ContainsKey(gridZindex))
                    {
                        gridStart.itemsById.Add(gridZindex, pa);
                    }
                    // OffsetZ keeps the highest tip z attached to this column, and SelectedIndex
                    // keeps the highest level; SelectedIndex bounds the fill and chaining loops
                    // below.
                    if (pp.z > gridStart.GetOffsetZ())
                    {
                        gridStart.SetOffsetZ(pp.z);
                    }
                    if (gridZindex > gridStart.GetSelectedIndex())
                    {
                        gridStart.SetSelectedIndex(gridZindex);
                    }
                }
            }
            pointIndex++;
        }

        // Fills each missing level from 0 to SelectedIndex - 1. The SelectedIndex level itself was
        // stored during attachment, so afterwards every chain step finds both of its nodes.
        foreach (var gridStartD in gridStarts)
        {
            for (int zgridIndex = 0; zgridIndex < gridStartD.GetSelectedIndex(); zgridIndex++)
            {
                if (!gridStartD.itemsById.ContainsKey(zgridIndex))
                {
                    Vector3 np = new Vector3(
                       gridStartD.GetOffsetX(), gridStartD.GetOffsetY()
                       , onz + zgridIndex * settings.GridSizeZ
                       );
                    BeamNode pa =
                        new BeamNode(GetModel()
                        , SegmentKind.Other
                        , np
                        , settings.Diameter, 0f, AnchorKind.None, 1.0f)
                    ;
                    if (zgridIndex == 0)
                    {
                        pa = new BeamNode(GetModel()
                                , SegmentKind.Cone
                                , new Vector3(
                                gridStartD.GetOffsetX(), gridStartD.GetOffsetY(),
                                onz + settings.FootHeight / 2), settings.DiameterFootTop
                                , settings.DiameterFootBottom
                                , AnchorKind.None
                                , settings.Diameter);
                    }

                    gridStartD.itemsById.Add(zgridIndex, pa);
                }
            }
        }
        //Now  there are no empty grids on the z axis.

        foreach (var gridStartA in gridStarts.Where(a => a.GetIsEnabled() == true))
        {
            // Only enabled columns, those reached by some point, are chained and braced; each pass
            // links level gzi to gzi + 1.
            for (int gzi = 0; gzi < gridStartA.GetSelectedIndex(); gzi++)
            {
                BeamNode v = null;
                gridStartA.itemsById.TryGetValue(gzi, out v);
                BeamNode p = null;
                gridStartA.itemsById.TryGetValue(gzi + 1, out p);
                Connection sSupport0 =
                    new Connection(
                    LinkKind.Beam, p, v, -1,
                    ToGeometryKind(settings.Type));
                // In this method Cone nodes are made only at level 0, so the bottom link of a
                // column becomes a Cone link with Diameter.
                if (v.GetKind() == SegmentKind.Cone)
                {
                    sSupport0
                        = new Connection(
                        LinkKind.Cone, p, v,
                        settings.Diameter,
                        ToGeometryKind(settings.Type));
                }
                AddSegment(sSupport0);

                // Bracing starts at level 1, so feet get none; each brace runs from this column's
                // node at gzi up to a neighbour's node at gzi + 1.
                if (gzi > 0)
                {
                    //Next with neighbour gridZi directions left right top bottom
                    for (int grd = -1; grd <= 1; grd += 1)
                    {
                        for (int grd1 = -1; grd1 <= 1; grd1 += 1)
                        {
                            // grd steps the x index and grd1 the y index over the eight
                            // neighbours; without Diagonals only the four side neighbours remain.
                            // With Alternating, x braces need (PageCount + gzi % 2) to be odd and
                            // y braces need (FlagCount + gzi % 2) to be even. For example,
                            // PageCount 3 braces along x at gzi 2 but not at gzi 3.
                            if (grd != 0 || grd1 != 0)
                            {
                                //Only if settings allow diagonals or it is in the middle ie it is the 4 sided one
                                if (settings.Diagonals || grd == 0 || grd1 == 0)
                                {
                                    //Only if settings allow alternating and it is followed
                                    if (!settings.Alternating
                                        || grd1 != 0
                                        || (gridStartA.GetPageCount()
                                        + gzi % 2) % 2 != 0)
                                    {
                                        //Only if settings allow alternating and it is followed
                                        if (!settings.Alternating
                                        || grd != 0
                                        || (gridStartA.GetFlagCount()
                                        + gzi % 2) % 2 == 0)
                                        {
                                            //Only if it is not the rightmost one, because that was already done
                                            if (gridStartA.GetPageCount() % settings.GridSpacingX != 0 || 
                                                !(grd1 == 0) || !(grd == 1))
                                            {
                                                //Only if it is not the leftmost one, because that was already done
                                                if ((gridStartA.GetPageCount() - 1) % settings.GridSpacingX != 0 
                                                    || !(grd1 == 0) || !(grd == -1))
                                                {
                                                    // Pure x braces are skipped toward x + 1 when
                                                    // PageCount is a multiple of GridSpacingX, and
                                                    // toward x - 1 from the next column. So with
                                                    // GridSpacingX 3, columns 3 and 4 are never braced
                                                    // along x. The neighbour must be enabled and reach
                                                    // level gzi + 1; the first match is used.
                                                    ViewState pig = gridStarts
                                                        .Where(a => a.GetSelectedIndex() >= gzi + 1)
                                                        .Where(a => a.GetPageCount() == gridStartA.GetPageCount() + grd)
                                                        .Where(a => a.GetFlagCount() == gridStartA.GetFlagCount() + grd1)
                                                        .Where(a => a.GetIsEnabled())
                                                       .FirstOrDefault();
                                                    if (pig != null)
                                                    {
                                                        BeamNode vg = null;
                                                        // The neighbour's SelectedIndex is at least gzi + 1,
                                                        // so after the fill loop this lookup finds a node.
                                                        pig.itemsById.TryGetValue(gzi + 1, out vg);

                                                        var gSupport
                                                            = new Connection(LinkKind.Beam, vg, v, -1,
                                                                ToGeometryKind(settings.Type));
                                                        if (vg.GetKind() == SegmentKind.Cone || v.GetKind() == SegmentKind.Cone)
                                                        {
                                                            gSupport
                                                            = new Connection(LinkKind.Cone, vg, v, settings.Diameter,
                                                                ToGeometryKind(settings.Type));
                                                        }
                                                        AddSegment(gSupport);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        // Runs once, after every segment has been added; AutoIntersectionRemoval is passed on as
        // the second argument.
        if (settings.IntersectionCheck == true)
        {
            UpdateIntersections(true, settings.AutoIntersectionRemoval);
        }
    }

    /// <summary>
    /// Applies the lattice settings to the parameters of this support structure.
    /// </summary> 
    public override void OnSettingsChanged(FAttachedObjectSettings sSettings)
    {
        // Any other settings type throws InvalidCastException. Only ApplyOffsets receives the new
        // diameters and foot height; GenerateSupports is not rerun here.
        var settings = (FSupportLatticeSettings)sSettings;
        SetSettings(settings);
        ApplyOffsets(settings.DiameterTop
            , settings.TipBeamDiameter
            , settings.DiameterFootBottom
            , settings.DiameterFootTop
            , settings.FootHeight
            , settings.Diameter
            , settings.Diameter, -1, -1, -1);
    }

    /// <summary>
    /// Returns twice as many vectors as faces, interleaved: each input vector is followed by a copy
    /// with z set to 0, so (1,2,3) yields (1,2,3) and then (1,2,0).
    /// </summary>
    public static List<Vector3> ExtractSupportPoints(RenderContext stlModels, List<Vector3> faces)
    {
        Vector3 n;
        List<Vector3> normals = new List<Vector3>();
        _ = AppSettings.GetSupportProfile().SupportSingleSetting;
        foreach (Vector3 z in faces)
        {
            n = new Vector3(z.x, z.y, 0f);
            normals.Add(z);
            normals.Add(n);
        }
        return normals;
    }
    #endregion
}
