using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class BatchJobTests
{
    [Fact]
    public void BatchJobSupportsAndLaysOutTwoFilesTwiceEachAndTheirSliceMakesOneJob()
    {
        if (AppStartup.GetDeviceMonitor() == null)
            AppStartup.SetDeviceMonitor(new ItemPairCollector());
        using (new SupportJobTests())
        {
            string[] files = { BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 6f, 6f, 6f }) };
            var parts = new List<ObjectGroup>();
            try
            {
                foreach (string file in files)
                    for (int copy = 0; copy < 2; copy++)
                    {
                        var importer = new StlImporter(null, null, file) { SkipPlacement = true };
                        importer.Start2(true);
                        importer.ProcessImports();
                        parts.AddRange(importer.Objects);
                    }
                foreach (ObjectGroup part in parts)
                    SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
                Machine machine = SceneState.GetMachine();
                SceneState.GetSlicer().CreateZLayers(parts, SceneState.GetPrintProfile());
                var items = parts.Select(p => new NestItemSettings { Group = p, IsSelected = true, Distance = 2, ProfileName = machine.supportprofiles[0].SName }).ToList();
                bool? ok = null;
                var job = new NestingJob(false, items, (s, m) => ok = s, (t, i, c, d) => { }, true, true, 2f, NestOrigin.Center, 3f);
                job.Start2(true);
                Assert.True(ok);
                foreach (ObjectGroup p in parts)
                {
                    p.ResetDisplay();
                    System.Console.WriteLine(p.atpq + " " + p.GetPrimaryBounds().GetMin() + " " + p.GetPrimaryBounds().GetMax() + " children " + p.GetChildren().Count + " " + p.GetChildren()[0].GetType().Name + " sec " + p.GetSecondaryBounds().GetMin() + " lb " + ((p.GetChildren()[0] as SupportLattice)?.GetBounds()?.GetMin()) + " nodes " + ((p.GetChildren()[0] as SupportLattice)?.GetNodes().Count) + " sel " + p.GetChildren()[0].IsSpecialKind());
                }
            }
            finally { SceneState.stlObjects.Clear(); foreach (string f in files) File.Delete(f); }
        }
    }
}
