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
        using (new SupportJobTests()) // a machine with the program's default support and print profiles
        {
            string[] files = { BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 6f, 6f, 6f }) };
            var parts = new List<ObjectGroup>();
            string job = null;
            try
            {
                // Each file loaded twice (copies 2), registered as the loader does; the scene slicer plans their layers.
                foreach (string file in files)
                    for (int copy = 0; copy < 2; copy++)
                    {
                        var importer = new StlImporter(null, null, file) { SkipPlacement = true };
                        importer.Start2(true);
                        importer.ProcessImports();
                        parts.AddRange(importer.Objects);
                    }
                parts.ForEach(p => SceneState.undoHistory.Execute(new ModelRegistrar(p), false));
                Machine machine = SceneState.GetMachine();
                SceneState.GetSlicer().CreateZLayers(parts, SceneState.GetPrintProfile());

                // The dialog's OK: every row checked, the first support profile, 2 mm spacing, rectangular layout around the centre.
                var items = parts.Select(p => new NestItemSettings { Group = p, IsSelected = true, Distance = 2, ProfileName = machine.supportprofiles[0].SName }).ToList();
                bool? ok = null;
                new NestingJob(false, items, (s, m) => ok = s, (t, i, c, d) => { }, true, true, 2f, NestOrigin.Center, 3f).Start2(true);
                Assert.True(ok);
                parts.ForEach(p => p.ResetDisplay());
                Assert.All(parts, p => Assert.IsType<SupportLattice>(Assert.Single(p.GetChildren())));
                float[][] boxes = parts.Select(p => new[] { p.GetSecondaryBounds().GetMin(), p.GetSecondaryBounds().GetMax() }.SelectMany(v => new[] { v.X, v.Y, v.Z }).ToArray()).ToArray();
                // The biggest part sits on the centre, every part stands on its supports on the plate, 8 mm up, and no two come closer than the spacing.
                Assert.Equal(new[] { -5f, -5f, 5f, 5f }, new[] { parts[0].GetPrimaryBounds().GetMin().X, parts[0].GetPrimaryBounds().GetMin().Y, parts[0].GetPrimaryBounds().GetMax().X, parts[0].GetPrimaryBounds().GetMax().Y });
                Assert.All(parts, p => Assert.Equal(8f, p.GetPrimaryBounds().GetMin().Z, 3));
                Assert.All(boxes, b => Assert.Equal(0f, b[2], 3));
                for (int i = 0; i < 4; i++)
                    for (int j = i + 1; j < 4; j++)
                        Assert.True(System.Math.Max(boxes[j][0] - boxes[i][3], boxes[i][0] - boxes[j][3]) >= 1.999f || System.Math.Max(boxes[j][1] - boxes[i][4], boxes[i][1] - boxes[j][4]) >= 1.999f);

                // One print job of the plate: the scene's slice job writes it (CXDLP, 0.5 mm pixels).
                machine.SliceFormatId = SliceFormat.CXDLP;
                machine.PixelsX = 192;
                machine.PixelsY = 108;
                bool? failed = null;
                var slice = new SliceSession(Path.Combine(Path.GetTempPath(), "batch-" + System.Guid.NewGuid().ToString("N")), null, (f, r, m) => failed = f, machine, SceneState.GetPrintProfile());
                slice.Start2(true);
                job = slice.GetExporter().Path;
                Assert.False(failed);
                var read = new CxdlpFormat(job);
                read.LoadSlices(() => false);
                // 18 mm (8 mm under a 10 mm cube) in 0.05 mm layers.
                Assert.Equal(360u, read.LayerCount2);
                Assert.Equal(0.05f, read.LayerHeight, 5);
                int Lit(int layer) => ((PackedLayerData)read.Slices[layer]).Decode(read).Count(p => p != 0);
                // At 15 mm only the two 10 mm cubes (0.5 mm pixels: 20 x 20, and 21 x 20 for the one off the pixel grid); at 12 mm the 6 mm ones too; at 0.5 mm the supports.
                Assert.Equal(new[] { 820, 1132 }, new[] { Lit(300), Lit(240) });
                Assert.True(Lit(10) > 0);
            }
            finally
            {
                SceneState.stlObjects.Clear();
                foreach (string f in files.Append(job).Where(f => f != null)) File.Delete(f);
            }
        }
    }
}
