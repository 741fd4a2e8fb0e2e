/*
 * Builds a support object on an attached line that adds no properties of its own, together with a
 * static builder for a tip support. Serialize and Deserialize defer to the base unless
 * SerializationHelper.SkipBase is set, and then write or read an empty depth header.
 * BuildTipLayout takes matching point and normal lists, picks the highest point as the top, and
 * appends to the caller's lists a top node sunk along its normal, a middle node raised above the
 * other points, a beam between these two, and a foot node and beam for each remaining point.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FSupportSingleInternal)]
internal sealed class TipLayoutBuilder : AttachedLineObject, ISerializableSettings
{
    public short PropertyCount => 0;

    public new void Serialize(SettingsWriter serializer)
    {
        // With SkipBase set, only this class's empty depth header is written, so Deserialize must
        // see the same flag to stay in step.
        if (SerializationHelper.SkipBase == false)
        {
            base.Serialize(serializer);
        }

        SerializationHelper.ApplyDepth(serializer, PropertyCount);
    }

    public new void Deserialize(IValueReader f)
    {
        if (SerializationHelper.SkipBase == false)
        {
            base.Deserialize(f);
        }

        SerializationHelper.LoadDepth(f);
    }

    public TipLayoutBuilder CloneTyped()
    {
        var fb = this;
        var fs = (TipLayoutBuilder)fb.CopyState();
        return fs;
    }

    protected override ObjectCopy CopyState()
    {
        // After the base copy, the copy is given settings made by CreateInstance on this object's
        // settings instead of keeping this object's settings reference.
        var fs = (TipLayoutBuilder)base.CopyState();
        fs.SetSettings(GetSettings().CreateInstance());
        return fs;
    }

    public static void BuildTipLayout(List<Vector33> pl, List<Vector33> nl, FSupportInternalSettings settings, ObjectGroup stl, List<StructuralMember> pointList, List<NodeLine> sb, List<BraceElement> braceList)
    {
        // At least two points are needed, each with its own normal; otherwise nothing is appended.
        if (pl.Count < 2 || nl.Count < 2 || pl.Count != nl.Count)
        {
            return;
        }

        var pointList2 = pl;

        // The highest point by Z becomes the top, and on a tie the first one in list order wins,
        // because the sort is stable and IndexOf finds the first equal entry.
        var maxSizePeoplePointIndex = pointList2.OrderByDescending(pd => pd.Z).FirstOrDefault();
        var id = pl.IndexOf(maxSizePeoplePointIndex);
        var gap = nl[id];
        var peopleTipPs = new List<Vector33>();
        var peopleTipNs = new List<Vector33>();
        for (var k = 0; k < pl.Count; k++)
        {
            if (k != id)
            {
                peopleTipPs.Add(pl[k]);
                peopleTipNs.Add(nl[k]);
            }
        }

        // The top node sits TipContactDepth back along the top point's normal.
        var mid = maxSizePeoplePointIndex - gap * settings.TipContactDepth;
        var maxDis = float.MinValue;
        // maxDis is the longest edge of the closed loop through the remaining points in list
        // order; points (0,0,0), (3,0,0) and (0,4,0) give edges of 3, 5 and 4, so it is 5, and
        // with only one remaining point it is 1.5 times DiameterTop.
        if (peopleTipPs.Count > 1)
        {
            for (var index = 0; index < peopleTipPs.Count; index++)
            {
                if (index < peopleTipPs.Count - 1)
                {
                    var sv = peopleTipPs[index] - peopleTipPs[index + 1];
                    var dis = sv.Length();
                    if (dis > maxDis)
                    {
                        maxDis = dis;
                    }
                }
                else
                {
                    var sv = peopleTipPs[index] - peopleTipPs[0];
                    var dis = sv.Length();
                    if (dis > maxDis)
                    {
                        maxDis = dis;
                    }
                }
            }
        }
        else
        {
            maxDis = settings.DiameterTop / 2f * 3f;
        }

        // The middle node is the average of the remaining points raised by maxDis, which is (1,
        // 1.33, 5) for the example points above.
        var mpMiddle = new Vector33(peopleTipPs.Average(a => a.X), peopleTipPs.Average(a => a.Y), peopleTipPs.Average(hdl => hdl.Z)) + new Vector33(0f, 0f, maxDis);

        var p0 = new StructuralMember(AxisMode.PointA, ref mid, settings.DiameterTop);
        var pm = new StructuralMember(AxisMode.PointB, ref mpMiddle, settings.DiameterMiddle);
        pointList.Add(p0);
        pointList.Add(pm);
        sb.Add(new NodeLine(BeamKind.B2P, p0, pm, settings.TipBeamDiameter, null));
        // Each remaining point gets a foot node sunk along its own normal and a beam up to the
        // middle node.
        for (var index = 0; index < peopleTipPs.Count; index++)
        {
            var endPoint = peopleTipPs[index] - settings.TipContactDepth * peopleTipNs[index];
            var pLast = new StructuralMember(AxisMode.PointA, ref endPoint, settings.DiameterBottom);
            pointList.Add(pLast);

            sb.Add(new NodeLine(BeamKind.B2P, pLast, pm, settings.TipFootBeamDiameter, null));
        }
    }
}
