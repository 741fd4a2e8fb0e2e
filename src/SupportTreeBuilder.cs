/*
 * Builds a support tree of beam nodes and connections under a model's tips. Each tip gets a
 * contact node set in along its normal and, unless the tip spacing is zero, its own junction
 * straight below. All of these lead to one shared junction under the tips' mean X and Y, which
 * connects to a foot node near the base. When the lowest tip sits too close to the base, both
 * spacings shrink by the same ratio. ComputeSupportLayout finds similar positions with its own
 * rules but adds no segments.
 */
using FCore.enums;
using FCore.fobject;
using FCore.interfaces;
using FCore.mesh;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

[CriticalFeature(FCore.io.FTypes.FSupportTree)]
sealed class SupportTreeBuilder : Bendable, IModelProvider
{
    public SupportTreeBuilder()
    {
    }

    /// <summary>
    /// A tree for the model joining the given tips (second list: their surface normals, aligned by
    /// index); it keeps its own copy of the settings.
    /// </summary>
    public SupportTreeBuilder(string name, RenderContext model, FSupportTreeSettings settings, List<Vector3> tips, List<Vector3> normals)
        : base(model, settings.Clone(), name, true)
    {
        // The second list arrives as the bases argument of GenerateSupports. It must have at least
        // as many entries as tips, or the indexing at the contact nodes fails.
        GenerateSupports(tips, normals);
    }

    public short PropertyCount => 0;
    #region Aa
    public void LoadModel(IValueSetter bw)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.LoadModel(bw);
        }
        // ReadModel mirrors this: both skip the base data under the same SkipBase flag, and then
        // both handle the depth.
        SerializationHelper.ApplyDepth(bw, PropertyCount);

    }
    public void ReadModel(IValueReader br)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.ReadModel(br);
        }
        SerializationHelper.CaptureDepth(br);
    }

    #endregion

    public SupportTreeBuilder CloneSupportTree()
    {
        return (SupportTreeBuilder)CloneCore();
    }

    protected override EditableObject CloneCore()
    {
        var item = (SupportTreeBuilder)base.CloneCore();
        // Gives the clone a settings object of its own from Clone(), rather than the one this tree
        // holds.
        item.SetSettings(GetSettings().Clone());
        return item;
    }

    public void GenerateSupports(List<Vector3> tips, List<Vector3> bases)
    {
        ResetCollections();
        var s = (FSupportTreeSettings)GetSettings();
        var dj = s.DistanceJunction;                              //Dj
        var db = s.DistanceObject;                                //Db
        // The height of the lowest tip above the model's base. First() throws on an empty tips
        // list.
        var objbot = tips.OrderBy(a => a.Height).First().Height - GetModel().GetBaseHeight();

        // Example: if DistanceObject is 2, DistanceJunction is 3 and FootHeight is 1, the tree
        // needs 9. A lowest tip 4.5 above the base gives a rate of 0.5, so db becomes 1 and dj
        // becomes 1.5, while FootHeight stays unchanged.
        if (objbot < s.DistanceObject + s.DistanceJunction + (s.FootHeight * 4))
        {
            var rate = objbot / (s.DistanceObject + s.DistanceJunction + (s.FootHeight * 4));
            db *= rate;dj *= rate;
        }

        // The shared junction sits at the tips' mean X and Y, db plus dj below the lowest tip. In
        // the example above, that is 4.5 - 2.5 = 2 above the base.
        var fv = new Vector3(tips.Average(a => a.X), tips.Average(a => a.Y), tips.OrderBy(a => a.Height).First().Height) + Vector3.UnitZ * -1f * (db + dj);

        var pt = new List<Vector3>();
        for (int i = 0; i < tips.Count; i++)
        {
            pt.Add(tips[i] - Vector3.UnitZ * db);
        }

        var jParent = new BeamNode(GetModel(), SegmentKind.SupportTreeBranch, fv, s.DiameterJunction2, 0f, AnchorKind.Normal, 1f);


        for (int i = 0; i < tips.Count; i++)
        {
            // The contact point moves TipContactDepth against the tip's normal.
            var sp = new BeamNode(GetModel(), SegmentKind.SupportTreeSp, tips[i] - s.TipContactDepth * bases[i], s.DiameterObject, 0f, AnchorKind.Normal, 1f);
            // db is exactly zero when DistanceObject is zero, or when the lowest tip is at base
            // height and the rate becomes 0. In that case each contact joins the shared junction
            // directly, with no per-tip junction.
            if (db == 0)
            {
                var b1 = new Connection(LinkKind.JoinBeam, sp, jParent, s.TipBeamDiameter, ToGeometryKind(s.Type));
                AddSegment(b1);
            }
            else
            {
                var jChild = new BeamNode(GetModel(), SegmentKind.SupportTreeJ, (pt)[i], s.DiameterJunction, 0f, AnchorKind.Normal, 1f);
                var b1 = new Connection(LinkKind.JoinBeam, sp, jChild, s.TipBeamDiameter, ToGeometryKind(s.Type));
                var b2 = new Connection(LinkKind.TriBottomBeam, jChild, jParent, -1, ToGeometryKind(s.Type));
                AddSegment(b1);
                AddSegment(b2);
            }
        }
        // The foot node lies under the shared junction, half of FootHeight above the base.
        var bot = new Vector3(fv.X, fv.Y, GetModel().GetBaseHeight() + s.FootHeight / 2);
        var fmTopCone = new BeamNode(GetModel(), SegmentKind.SupportTreeUe, bot, s.DiameterFootTop, s.DiameterFootBottom, AnchorKind.Normal, s.DiameterBottom);
        var bTopCone = new Connection(LinkKind.BtmFheightBeam, jParent, fmTopCone, s.DiameterBottom, ToGeometryKind(s.Type));
        AddSegment(bTopCone);
    }



    /// <summary>
    /// This is a layout-only variant that reads the tree settings a placement takes: the open tool
    /// editor's, the profile's when it holds none. It returns (base point, shared junction, per-tip
    /// junctions, tips) and adds no segments.
    /// </summary>
    public static Tuple<Vector3, Vector3, List<Vector3>, List<Vector3>> ComputeSupportLayout(List<Vector3> tips, RenderContext st)
    {
        // Takes the open tree editor's settings first and falls back to the active profile's.
        var s = AppSettings.GetAttachedSettings<FSupportTreeSettings>() ?? AppSettings.GetSupportProfile().SupportTreeSetting;
        var dj = s.DistanceJunction; var db = s.DistanceObject;
        var minZ = tips.OrderBy(a => a.Height).First().Height - st.GetBaseHeight();
        // The threshold here is two DistanceJunction plus DiameterBottom, and the shared junction
        // below uses the average tip height. The returned points therefore need not match what
        // GenerateSupports builds for the same tips.
        if (minZ < s.DistanceJunction + s.DistanceJunction + s.DiameterBottom)
        {
            var rate = minZ / (s.DistanceJunction + s.DistanceJunction + s.DiameterBottom);
            db *= rate; dj *= rate;
        }

        var fv = new Vector3(tips.Average(a => a.X), tips.Average(a => a.Y), tips.Average(a => a.Height)) + Vector3.UnitZ * -1f * (dj + db);

        var bot = new Vector3(fv.X, fv.Y, st.GetBaseHeight());

        var pt = new List<Vector3>();
        for (int i = 0; i < tips.Count; i++)
        {
            pt.Add(tips[i] - Vector3.UnitZ * db);
        }
        // The tuple holds, in order: the base point at base height, the shared junction, the
        // per-tip junctions, and the tips list that was passed in.
        return new Tuple<Vector3, Vector3, List<Vector3>, List<Vector3>>(bot, fv, pt, tips);
    }

    public override void OnSettingsChanged(FAttachedObjectSettings setting)
    {
        var set = (FSupportTreeSettings)setting;
        SetSettings(set);
        // The new settings are stored first, and then their diameters and foot height are handed
        // to ApplyOffsets.
        ApplyOffsets(set.DiameterObject, set.TipBeamDiameter, set.DiameterFootBottom, set.DiameterFootTop, set.FootHeight, set.DiameterBottom, set.DiameterJunction, set.DiameterJunction2, -1, -1);
    }
}
