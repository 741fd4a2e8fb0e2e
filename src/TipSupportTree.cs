/*
 * Stores a tip support tree as a line object with no settings of its own, and builds its beams
 * from contact points and their directions. The lowest point becomes the foot: it is pushed back
 * along its direction to a bottom node, which joins a middle node below the average of the other
 * points. Each other point, pushed back the same way, gets a top node joined to that middle node.
 * New nodes and links are appended to the caller's lists.
 */
using FCore.objects;
using System.Collections.Generic;
using System.Linq;

[FileType(FCore.io.FTypes.FSupportInternalTree)]
internal sealed class TipSupportTree : AttachedLineObject, ISerializableSettings
{
    /// <summary>
    /// No properties of its own are written, so the depth record carries zero.
    /// </summary>
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter ar)
    {
        // Base data is written only when binary files are off; the depth record is always written,
        // and Deserialize reads in the same order.
        if (!SerializationHelper.EnableBinaryFiles)
            base.Serialize(ar);
        SerializationHelper.ApplyDepth(ar, PropertyCount);
    }

    public void Deserialize(IValueReader ar)
    {
        if (!SerializationHelper.EnableBinaryFiles)
            base.Deserialize(ar);
        SerializationHelper.LoadDepth(ar);
    }

    public TipSupportTree CloneSupport()
    {
        return (TipSupportTree)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        var n = (TipSupportTree)base.CopyState();
        n.SetSettings(GetSettings().CreateInstance());
        return n;
    }

    public static void BuildTipSupport(List<Vector33> normOrg, List<Vector33> normHei, FSupportInternalTreeSettings s, ObjectGroup stlObj, List<StructuralMember> supports, List<NodeLine> entities, List<BraceElement> braces)
    {
        // Needs at least two points and matching counts; otherwise nothing is added to the output
        // lists.
        if (normOrg.Count < 2 || normHei.Count < 2 || normOrg.Count != normHei.Count)
            return;

        // The point with the lowest Z becomes the foot; on ties the earliest wins, as OrderBy is
        // stable.
        var depEnt = normOrg.OrderBy(p => p.Z).FirstOrDefault();
        var depIndex = normOrg.IndexOf(depEnt);
        var depDir = normHei[depIndex];
        var tipPos = new List<Vector33>();
        var tipDir = new List<Vector33>();
        for (var i = 0; i < normOrg.Count; i++)
        {
            if (i == depIndex)
                continue;
            tipPos.Add(normOrg[i]);
            tipDir.Add(normHei[i]);
        }

        // Moves the foot back along its direction by the contact depth.
        var base0 = depEnt - (depDir * s.TipContactDepth);
        var base1 = new Vector33((float)tipPos.Average(p => p.X), (float)tipPos.Average(p => p.Y), (float)tipPos.Average(p => p.Z));
        // Halfway in Z between the tips' average and the foot: average Z 10 and foot Z 4 put the
        // middle node at Z 7.
        var base2 = base1 + new Vector33(0f, 0f, -(base1.Z - depEnt.Z) / 2);

        var beam0 = new StructuralMember(AxisMode.Tip, ref base0, s.DiameterBottom);
        var beam1 = new StructuralMember(AxisMode.Base, ref base2, s.DiameterMiddle);
        var b = new NodeLine(BeamKind.ConnectTip, beam0, beam1, s.TipFootBeamDiameter, null);
        supports.Add(beam0);
        supports.Add(beam1);
        entities.Add(b);
        for (var i = 0; i < tipPos.Count; i++)
        {
            // Each tip node is set back from its contact point by the same depth as the foot.
            var beam2 = (tipPos[i] - (s.TipContactDepth * tipDir[i]));
            var beamd = new StructuralMember(AxisMode.Tip, ref beam2, s.DiameterTop);
            supports.Add(beamd);
            entities.Add(new NodeLine(BeamKind.ConnectTip, beamd, beam1, s.TipBeamDiameter, null));
        }
    }
}
