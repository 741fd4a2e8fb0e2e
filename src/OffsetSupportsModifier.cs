/*
 * Support command that, on every layer but the last, grows the non-hole outlines in each chunk
 * group by offsetInMm and cuts that grown area out of the group's hole outlines with Clipper. The
 * surviving hole pieces are added to the same allspans list as new chunks and the original hole
 * chunks are removed, so Do edits its input in place. Groups are built by GroupByGuid, and any
 * group lacking either a hole or an outer slice is left unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ClipperLib;

internal sealed class OffsetSupportsModifier : SupportCommandBase
{
    /// <summary>
    /// Always replaced by the constructor argument; a value of zero or below makes Do return
    /// without work.
    /// </summary>
    private float offsetInMm = 0.05f;

    /// <summary>
    /// The command starts visible but inactive.
    /// </summary>
    public OffsetSupportsModifier(float offsetperimeterinmm) : base(LocalizedStrings.LocalizedText0202())
    {
        SetVisible(true);
        IsActive = false;
        offsetInMm = offsetperimeterinmm;
    }

    public override void Do(List<Chunk> allspans, int layernum, List<BuildLayer> layers)
    {
        
        // The top layer is skipped: with 10 layers, layernum 9 returns at once.
        if (layernum== layers.Count-1)
        {
            return;    
        }
        
        if (offsetInMm <=0)
        {
            return;
        }



        Chunk layerminusone;
        List<List<IntPoint>> tresult;
        int k;
        ClipperLib.Clipper TresCutter;
        List<Chunk> tospanstoadd;
        List<List<IntPoint>> tospanslist;
        List<IntPoint> tspan;
        Stopwatch st = StartTimer();

        Dictionary<int, List<Chunk>> dicoballs =  GroupByGuid(allspans);


        foreach (KeyValuePair<int,List<Chunk>> kvp  in dicoballs)
        {
            // With no hole there is nothing to cut, so the group is skipped.
            if (kvp.Value.Count(s => s.is_a_hole)==0)
            {
                continue;
            }

            // An outer slice is needed because the first one supplies the layer data copied into
            // every new chunk.
            if (kvp.Value.Count(s => s.ChipIsOuterSlice()) == 0)
            {
                continue;
            }
     
            TresCutter = new ClipperLib.Clipper();

            tospanstoadd = new List<Chunk>();
            tospanslist = new List<List<IntPoint>>();

            // Each chunk is sorted by its hole flag: holes become Clipper subjects and are
            // remembered for removal, while every other chunk, outer slice or not, goes into the
            // outline list that gets offset.
            foreach (Chunk tospan in kvp.Value)
            {
                tspan = GeometryHelpers2.ToIntPoints(tospan.typeCreator);
                if (tospan.is_a_hole)
                {
                    TresCutter.AddPath(tspan,PolyType.ptSubject,true);
                    tospanstoadd.Add(tospan);
                }
                else
                tospanslist.Add(tspan);
                    
                
            }
           
            // The non-hole outlines are grown by offsetInMm before they act as the clip.
            List<List<IntPoint>> divisdeux = GeometryHelpers2.OffsetPaths(tospanslist,offsetInMm,true);

            TresCutter.AddPaths(divisdeux,PolyType.ptClip,true);


           tresult =  new List<List<IntPoint>>();
             // Difference keeps the hole area not covered by the grown outlines, with NonZero
             // filling for both subject and clip.
             TresCutter.Execute(ClipType.ctDifference, tresult, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);




             // When the difference is empty the branch is skipped, so the original hole chunks are
             // neither replaced nor removed.
             if (tresult.Count > 0)
             {
                 layerminusone =
                     kvp.Value.Where(s => s.ChipIsOuterSlice()).First();

                 for (k = 0; k < tresult.Count; k++)
                 {

                     // Each result path becomes a chunk that copies span number, layer id, origin,
                     // overhang data, handle and extra info from the first outer slice.
                     Chunk newspan = new Chunk(GeometryHelpers2.ToDoublePoints(tresult[k]),
                                layerminusone.Span_Number, layerminusone.idlayer,
                                false,
                                layerminusone.origin,
                         true, layerminusone.original_overhanging,
                         layerminusone.GetHandle(), layerminusone.GetExtraInfo());


                     allspans.Add(newspan);

                 }

                 // Removal comes after the new chunks are added, so each cut group's holes are
                 // replaced by their trimmed pieces.
                 foreach (Chunk itdka in tospanstoadd)
                     allspans.Remove(itdka);

             }

        }

        
        StopTimer(st);
    }
}
