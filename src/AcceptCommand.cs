/*
 * Runs as a background compute task that places a list of items under each record's transform and
 * gathers the results into one SupportBatch. The constructor stores the model, the items, the
 * records and the bridge flag. DoWork then walks every record–item pair, reports progress through
 * GetContext and polls IsFailed before each pair. The finished batch, or null on failure, goes to
 * the configuration callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class AcceptCommand : ComputeTask, IComputeJob, IDisposable
{
    private RenderContext model;
    
    private List<ItemRecord> records;
    
    private List<Bendable> items;
    
    private bool calculateBridges;
    
    protected override void DoWork()
    {
        this.GetContext()(ResourceStrings2.kzm(), 0, 10, string.Empty);
        int num = 0;
        SupportBatch packResult = new SupportBatch();
        Vector3 size;
        // Total pair count for progress: 3 records and 4 items give 12 steps, reported as 1 of 12
        // through 12 of 12.
        int nAll = this.records.Count * this.items.Count;
        num = 0;
        foreach (ItemRecord itemRecord in this.records)
        {
            Matrix4 zpl = itemRecord.MatchTransform;
            foreach (Bendable sk in this.items)
            {
                // The check runs once per pair, so a failure stops the loop within one step. The
                // callback then gets the failed flag and no batch.
                if (this.IsFailed())
                {
                    this.configuration(true, null, null);
                    return;
                }
                num++;
                this.GetContext()(ResourceStrings2.nat() + ResourceStrings.GetString(1582503020) + num.ToString() + ResourceStrings.GetString(1582503838) + nAll.ToString(), num, nAll, string.Empty);
                Bendable copy = sk.CreateCopy();
                copy.ApplyLocalForce(zpl);
                if (this.calculateBridges)
                {
                    // For bridge-owned connections, each start or end point is cast as a ray from
                    // the segment midpoint toward itself. The nearest model hit along that ray
                    // becomes the point's new position, because Move shifts the point by the hit
                    // minus its current position.
                    foreach (Connection jp in System.Linq.Enumerable.Where<Connection>(copy.Segments(), connection => connection.GetOwner() == LinkKind.Bridge))
                    {
                        foreach (BeamNode lp in System.Linq.Enumerable.Where<BeamNode>(jp.GetPoints(), lp => lp.GetKind() == SegmentKind.Start || lp.GetKind() == SegmentKind.End))
                        {
                            BeamNode pts = lp;
                            BeamNode ptsto = jp.GetOppositePoint(pts);
                            if (pts != null && ptsto != null)
                            {
                                size = pts.GetPosition() - ptsto.GetPosition();
                                Vector3 mid = ptsto.GetPosition() + 0.5f * size;
                                Vector3? hit = this.model.GetNearestPoint(new Ray(mid, size));
                                if (hit.HasValue)
                                {
                                    Vector3 tdis = hit.Value - pts.GetPosition();
                                    pts.Move(tdis, System.Guid.Empty, false);
                                }
                            }
                        }
                    }
                }
                copy.Deselect(0u);
                packResult.Add(new ModelCommand(this.model, copy));
            }
        }
        this.runningFlag = false;
        this.configuration(this.failedFlag, packResult, null);
    }
    
    public AcceptCommand(LogCallback runinfo, CommandCallback procset, RenderContext stlobj, List<Bendable> ltp, List<ItemRecord> alp, bool calcbridges) : 
            base(procset, runinfo)
    {
        this.model = stlobj;
        this.calculateBridges = calcbridges;
        this.items = ltp;
        this.records = alp;
    }
}
