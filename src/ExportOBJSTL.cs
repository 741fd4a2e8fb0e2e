/*
 * Exports scene models and their linked copies as STL, in binary or ASCII form. ExportFile either
 * writes everything into one file, or treats the path as a folder and writes one file per model
 * and per linked copy, optionally with a separate supports file for each. WriteBinary and
 * WriteAscii walk the models first and then the linked copies, passing each mesh to
 * WriteMeshBinary or WriteMeshAscii. Those two shift vertices by the machine origin and any copy
 * offset, and can clamp negative Z. Small helper types follow: a min/max pair, a menu tool, two
 * icon painters, a property bag and a correction that changes nothing.
 */
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[ToolbarHint(".stl", CommandCategory.Save, "\n   (Stereolithography file) The standard file for 3d printing. The program can export to binary or ascii stl format. Supports will be exported as well as seperate files or all joined together.\n    ", 0)]
internal sealed class StlExporter : ExportTask
{
    /// <summary>
    /// Always read through GetSettings. ExportFile may write a default support suffix into this
    /// object, so the caller's settings instance can change.
    /// </summary>
    private FExportStlSettings settings;

    /// <summary>
    /// A null models or linkedCopies list means the scene is queried through the ExportTask
    /// helpers, filtered by selectedOnly. An empty list is kept as given, so nothing of that kind
    /// is exported.
    /// </summary>
    public StlExporter(ExportContext2 context, LogCallback log, string path, FExportStlSettings settings, bool selectedOnly, List<ObjectGroup> models = null, List<FLinkedCopy> linkedCopies = null)
        : base(context, log, path, selectedOnly)
    {
        SetSettings(settings);
        if (models == null)
        {
            Models = ExportTask.GetModels(selectedOnly);
        }
        else
        {
            Models = models;
        }
        if (linkedCopies == null)
        {
            LinkedCopies = ExportTask.GetLinkedCopies(selectedOnly);
            return;
        }
        LinkedCopies = linkedCopies;
    }

    private FExportStlSettings GetSettings()
    {
        return settings;
    }

    private void SetSettings(FExportStlSettings value)
    {
        settings = value;
    }

    /// <summary>
    /// The last four characters are cut off without checking them, so fileName must end in ".stl".
    /// The accepted name is added to usedFileNames as a side effect. The counter restarts at 1 on
    /// every call: a third "part.stl" tries "part_1.stl" (taken by the second) and then returns
    /// "part_2.stl". Case sensitivity comes from the set's comparer.
    /// </summary>
    internal static string GetUniqueFileName(string fileName, HashSet<string> usedFileNames)
    {
        string baseName = fileName.Substring(0, fileName.Length - ".stl".Length);
        int number = 1;
        while (!usedFileNames.Add(fileName))
        {
            fileName = baseName + "_" + number + ".stl";
            number++;
        }
        return fileName;
    }

    /// <summary>
    /// Throws on a null or empty path. Otherwise BeginExport runs before any file is written, and
    /// EndExport runs after all files are closed.
    /// </summary>
    protected override void ExportFile()
    {
        if (string.IsNullOrEmpty(GetPath()))
        {
            throw new ArgumentNullException("Export path can not be empty.");
        }
        BeginExport();
        // In separate-files mode the path names a folder. A plain file already at that path is
        // deleted so the folder can be created in its place.
        if (GetSettings().SeperateFiles)
        {
            if (File.Exists(GetPath()))
            {
                File.Delete(GetPath());
            }
            if (!Directory.Exists(GetPath()))
            {
                Directory.CreateDirectory(GetPath());
            }
            // One set is shared by models and linked copies, so every output name in the folder is
            // unique across both. Names are compared without regard to case.
            HashSet<string> usedFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ObjectGroup model in Models)
            {
                // Every ".stl" in the safe name is removed and exactly one is appended, so
                // "gear.stl" stays "gear.stl" instead of becoming "gear.stl.stl".
                string fileName = FileSystemHelper.ToSafeFileName(model.Name).Replace(".stl", string.Empty) + ".stl";
                fileName = GetUniqueFileName(fileName, usedFileNames);
                // An empty suffix would make the support file name equal the model file name, so
                // "_supports" is stored into the settings as a fallback.
                if (GetSettings().SeperateSupportFiles && string.IsNullOrEmpty(GetSettings().SeperateSupportFilesSuffix))
                {
                    GetSettings().SeperateSupportFilesSuffix = "_supports";
                }
                // After the two steps above, the only ".stl" left is the trailing one, so
                // "gear_1.stl" becomes "gear_1_supports.stl".
                string supportFileName = fileName.Replace(".stl", GetSettings().SeperateSupportFilesSuffix + ".stl");
                using (Stream modelStream = File.Create(GetPath() + FileSystemHelper.GetSeparator() + fileName))
                {
                    if (GetSettings().Binary)
                    {
                        // The model file holds the model's meshes, and holds its supports only
                        // when supports do not get their own file.
                        WriteBinary(modelStream, new List<ObjectGroup>() { model }, null, true, !GetSettings().SeperateSupportFiles, true);
                    }
                    else
                    {
                        WriteAscii(modelStream, new List<ObjectGroup>() { model }, null, true, !GetSettings().SeperateSupportFiles);
                    }
                }
                if (GetSettings().SeperateSupportFiles)
                {
                    using (Stream supportStream = File.Create(GetPath() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(supportFileName)))
                    {
                        if (GetSettings().Binary)
                        {
                            // The support file gets only the support children: includeModels is
                            // false and includeSupports is true.
                            WriteBinary(supportStream, new List<ObjectGroup>() { model }, null, false, true, true);
                        }
                        else
                        {
                            WriteAscii(supportStream, new List<ObjectGroup>() { model }, null, false, true);
                        }
                    }
                }
            }
            // Same layout as for models, but each copy is passed in the linkedCopies list so that
            // its group offset is applied to the source meshes.
            foreach (FLinkedCopy copy in LinkedCopies)
            {
                string fileName = FileSystemHelper.ToSafeFileName(copy.Name).Replace(".stl", string.Empty) + ".stl";
                fileName = GetUniqueFileName(fileName, usedFileNames);
                if (GetSettings().SeperateSupportFiles && string.IsNullOrEmpty(GetSettings().SeperateSupportFilesSuffix))
                {
                    GetSettings().SeperateSupportFilesSuffix = "_supports";
                }
                string supportFileName = fileName.Replace(".stl", GetSettings().SeperateSupportFilesSuffix + ".stl");
                using (Stream copyStream = File.Create(GetPath() + FileSystemHelper.GetSeparator() + fileName))
                {
                    if (GetSettings().Binary)
                    {
                        WriteBinary(copyStream, null, new List<FLinkedCopy>() { copy }, true, !GetSettings().SeperateSupportFiles, true);
                    }
                    else
                    {
                        WriteAscii(copyStream, null, new List<FLinkedCopy>() { copy }, true, !GetSettings().SeperateSupportFiles);
                    }
                }
                if (GetSettings().SeperateSupportFiles)
                {
                    using (Stream supportStream = File.Create(GetPath() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(supportFileName)))
                    {
                        if (GetSettings().Binary)
                        {
                            WriteBinary(supportStream, null, new List<FLinkedCopy>() { copy }, false, true, true);
                        }
                        else
                        {
                            WriteAscii(supportStream, null, new List<FLinkedCopy>() { copy }, false, true);
                        }
                    }
                }
            }
        }
        else
        {
            // If only a folder was given, the combined file is written there under the bare name
            // ".stl".
            if (FileSystemHelper.IsDirectoryPath(GetPath()))
            {
                SetPath(GetPath() + FileSystemHelper.GetSeparator() + ".stl");
            }
            if (GetSettings().Binary)
            {
                using (Stream binaryStream = File.Create(GetPath()))
                {
                    // The combined file holds all models and all linked copies, each with its
                    // meshes and its supports.
                    WriteBinary(binaryStream, Models, LinkedCopies, true, true, true);
                }
            }
            else
            {
                using (Stream asciiStream = File.Create(GetPath()))
                {
                    WriteAscii(asciiStream, Models, LinkedCopies, true, true);
                }
            }
        }
        EndExport();
        ExportFinished?.Invoke(false, null);
    }

    /// <summary>
    /// Binary STL layout: an 80-byte header, a uint32 triangle count, then 50 bytes per facet. The
    /// count is written before any facet, so CountItems must give exactly the number of facets the
    /// loops below write. With closeWriter false the writer is not disposed, so the stream stays
    /// usable.
    /// </summary>
    public void WriteBinary(Stream stream, List<ObjectGroup> models, List<FLinkedCopy> linkedCopies, bool includeModels, bool includeSupports, bool closeWriter)
    {
        BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
        byte[] headerText = Encoding.ASCII.GetBytes(ColorPalette.GetHeaderText());
        byte[] header = new byte[80];
        // Header text longer than 80 bytes is cut off; shorter text leaves the rest of the array
        // as zero bytes.
        Buffer.BlockCopy(headerText, 0, header, 0, Math.Min(headerText.Length, header.Length));
        int triangleCount = 0;
        int total = 0;
        // triangleCount fills the header field, and total is the denominator for the progress
        // reports below.
        ExportTask.CountItems(models, linkedCopies, includeModels, includeSupports, out triangleCount, out total);
        writer.Write(header);
        writer.Write((uint)triangleCount);
        int progress = 0;
        // Models are written before linked copies, and a null list is skipped. Progress advances
        // once per model mesh and once per support group, not once per support mesh.
        if (models != null)
        {
            foreach (ObjectGroup model in models)
            {
                if (includeModels)
                {
                    foreach (MeshModel mesh in model.GetMeshes())
                    {
                        progress++;
                        ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + model.Name);
                        WriteMeshBinary(writer, mesh, default(Vector33?));
                    }
                }
                if (includeSupports)
                {
                    foreach (AttachedObjectGroup support in model.GetChildren())
                    {
                        progress++;
                        ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + support.Name);
                        foreach (MeshModel mesh in support.GetMeshes())
                        {
                            WriteMeshBinary(writer, mesh, default(Vector33?));
                        }
                    }
                }
            }
        }
        if (linkedCopies != null)
        {
            foreach (FLinkedCopy copy in linkedCopies)
            {
                // A linked copy writes its source group's meshes and supports, with the copy's
                // group offset added to every vertex.
                ObjectGroup source = copy.GetSourceGroup();
                Vector33 offset = copy.GetGroupOffset();
                if (includeModels)
                {
                    foreach (MeshModel mesh in source.GetMeshes())
                    {
                        progress++;
                        ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + source.Name);
                        WriteMeshBinary(writer, mesh, new Vector33?(offset));
                    }
                }
                if (includeSupports)
                {
                    foreach (AttachedObjectGroup support in source.GetChildren())
                    {
                        progress++;
                        ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + support.Name);
                        foreach (MeshModel mesh in support.GetMeshes())
                        {
                            WriteMeshBinary(writer, mesh, new Vector33?(offset));
                        }
                    }
                }
            }
        }
        if (closeWriter)
        {
            writer.Dispose();
        }
    }

    /// <summary>
    /// ASCII STL needs no triangle count up front; CountItems is called here only for the progress
    /// total. Model meshes are read with GetMeshList, while supports use GetMeshes as in the binary
    /// path. Disposing the StreamWriter at the end of the using block also closes the stream it was
    /// given.
    /// </summary>
    private void WriteAscii(Stream stream, List<ObjectGroup> models, List<FLinkedCopy> linkedCopies, bool includeModels, bool includeSupports)
    {
        using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII))
        {
            writer.WriteLine("solid FAExportSTL.cs");
            int triangleCount = 0;
            int total = 0;
            ExportTask.CountItems(models, linkedCopies, includeModels, includeSupports, out triangleCount, out total);
            int progress = 0;
            if (models != null)
            {
                foreach (ObjectGroup model in models)
                {
                    if (includeModels)
                    {
                        foreach (MeshModel mesh in model.GetMeshList())
                        {
                            progress++;
                            ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + model.Name);
                            WriteMeshAscii(writer, mesh, default(Vector33?));
                        }
                    }
                    if (includeSupports)
                    {
                        foreach (AttachedObjectGroup support in model.GetChildren())
                        {
                            progress++;
                            ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + support.Name);
                            foreach (MeshModel mesh in support.GetMeshes())
                            {
                                WriteMeshAscii(writer, mesh, default(Vector33?));
                            }
                        }
                    }
                }
            }
            if (linkedCopies != null)
            {
                foreach (FLinkedCopy copy in linkedCopies)
                {
                    ObjectGroup source = copy.GetSourceGroup();
                    Vector33 offset = copy.GetGroupOffset();
                    if (includeModels)
                    {
                        foreach (MeshModel mesh in source.GetMeshList())
                        {
                            progress++;
                            ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + source.Name);
                            WriteMeshAscii(writer, mesh, new Vector33?(offset));
                        }
                    }
                    if (includeSupports)
                    {
                        foreach (AttachedObjectGroup support in source.GetChildren())
                        {
                            progress++;
                            ProgressReporter.Report(progress, total, " " + LocalizedStrings.ResourceText1562() + " " + support.Name);
                            foreach (MeshModel mesh in support.GetMeshes())
                            {
                                WriteMeshAscii(writer, mesh, new Vector33?(offset));
                            }
                        }
                    }
                }
            }
            // Write rather than WriteLine is used here, so the file ends without a trailing
            // newline.
            writer.Write("endsolid FAExportSTL.cs");
        }
    }

    /// <summary>
    /// A null offset is treated as zero. The machine origin is subtracted in X and Y only, and Z is
    /// left as is. For example, with origin (100, 50) and offset (10, 0, 0), shift is (-90, -50,
    /// 0), so a transformed vertex at (120, 60, 5) is written as (30, 10, 5).
    /// </summary>
    private void WriteMeshBinary(BinaryWriter writer, MeshModel mesh, Vector33? offset)
    {
        if (!offset.HasValue)
        {
            offset = new Vector33?(Vector33.Zero);
        }
        Vector33 shift = offset.Value + new Vector33(-SceneState.GetMachine().OriginX, -SceneState.GetMachine().OriginY, 0f);
        for (int triangle = 0; triangle < mesh.GetTriangles().Length; triangle++)
        {
            // Normals go through the mesh transform but are not shifted, since a translation does
            // not change a direction.
            Vector33 normal = mesh.TransformNormal(mesh.GetTriangleNormal(triangle));
            writer.Write(normal.X);
            writer.Write(normal.Y);
            writer.Write(normal.Z);
            for (int corner = 0; corner < 3; corner++)
            {
                Vector33 vertex = mesh.TransformPoint(mesh.GetTriangleVertex(triangle, corner)) + shift;
                // With ZCorrection, a vertex below the bed after shifting is flattened to Z 0. The
                // stored normal is not recomputed for the flattened facet.
                if (GetSettings().ZCorrection && vertex.Z < 0f)
                {
                    vertex.Z = 0f;
                }
                writer.Write(vertex.X);
                writer.Write(vertex.Y);
                writer.Write(vertex.Z);
            }
            // Each facet is 12 floats (48 bytes) plus this zero 2-byte attribute field, giving the
            // 50 bytes the binary format expects.
            writer.Write((short)0);
        }
    }

    /// <summary>
    /// Uses the same vertex shift and Z clamp as WriteMeshBinary, so binary and ASCII exports give
    /// the same coordinates. Numbers are written with five decimals, so 1.5 becomes "1.50000".
    /// </summary>
    private void WriteMeshAscii(StreamWriter writer, MeshModel mesh, Vector33? offset)
    {
        if (!offset.HasValue)
        {
            offset = new Vector33?(Vector33.Zero);
        }
        Vector33 shift = offset.Value + new Vector33(-SceneState.GetMachine().OriginX, -SceneState.GetMachine().OriginY, 0f);
        for (int triangle = 0; triangle < mesh.GetTriangles().Length; triangle++)
        {
            Vector33 normal = mesh.TransformNormal(mesh.GetTriangleNormal(triangle));
            writer.WriteLine("facet normal " + normal.X.ToString("F5") + " " + normal.Y.ToString("F5") + " " + normal.Z.ToString("F5"));
            writer.WriteLine("    outer loop");
            for (int corner = 0; corner < 3; corner++)
            {
                Vector33 vertex = mesh.TransformPoint(mesh.GetTriangleVertex(triangle, corner)) + shift;
                if (GetSettings().ZCorrection)
                {
                    if (vertex.Z < 0f)
                    {
                        vertex.Z = 0f;
                    }
                }
                writer.WriteLine("        vertex " + vertex.X.ToString("F5") + " " + vertex.Y.ToString("F5") + " " + vertex.Z.ToString("F5"));
            }
            writer.WriteLine("    endloop");
            writer.WriteLine("endfacet");
        }
    }
}

/// <summary>
/// Stores two vectors named as bounds; the constructor does not check that Minimum is below Maximum
/// on each axis.
/// </summary>
internal sealed class VectorPair
{
    public Vector33 Minimum;
    public Vector33 Maximum;

    public VectorPair(Vector33 minimum, Vector33 maximum)
    {
        Minimum = minimum;
        Maximum = maximum;
    }
}

/// <summary>
/// Menu tool registered under "Export" with the entries "Export (.stl)" and "Paper". Its placement
/// calls reset the theme scale and update the counter.
/// </summary>
internal sealed class SceneTool : ToolBase
{
    /// <summary>
    /// The counter is created with the key "ExportStl_form" and holds the value given to the most
    /// recent PlaceAt call.
    /// </summary>
    public CounterControl CursorTracker = new CounterControl("ExportStl_form");

    public SceneTool() : base("Export (.stl)")
    {
        string description = "Export stl form";
        RegisterMenu("Export", new string[] { "Export (.stl)", "Paper" });
        SetDescription(description);
    }

    public void PlaceAt(Matrix42 placement)
    {
        // Forwards to the two-argument overload with a fixed default value for the counter.
        PlaceAt(placement, -1001f);
    }

    /// <summary>
    /// The theme scale is reset to 1 before the placement is applied. ApplyPlacement takes the
    /// matrix by ref, so any change it makes stays in this method's copy only.
    /// </summary>
    public void PlaceAt(Matrix42 placement, float value)
    {
        AppStartup.GetThemeManager().SetScale(1f);
        ApplyPlacement(ref placement);
        CursorTracker.SetValue(value);
    }

    /// <summary>
    /// The base refresh runs first, and the scale is then forced back to 1 after it.
    /// </summary>
    public override void OnRefresh()
    {
        base.OnRefresh();
        AppStartup.GetThemeManager().SetScale(1f);
    }
}

/// <summary>
/// Icon made of three hexagon faces in shades of the stroke paint: one channel-offset by 60, the
/// paint itself, and one offset by 30. A caption in the contrast colour is drawn over them.
/// </summary>
internal sealed class AxisGuide : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 60), ColorPalette.GetStrokePaint(), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30));
        DrawText(GetContrastColor(), "Standard model format", 0f, 0.05f, 1.5f, false);
    }
}

internal sealed class CrossMarker : IconDrawer
{
    protected override void OnPaintContent()
    {
        if (AppStartup.guiMode)
        {
            DrawLine(0.15f, 0.15f, 0.85f, 0.85f, SKColors.Red, 4f);
            DrawLine(0.85f, 0.15f, 0.15f, 0.85f, SKColors.Red, 4f);
            return;
        }
        DrawLine(0.15f, 0.15f, 0.85f, 0.85f, GetContrastColor(), 5f);
        DrawLine(0.85f, 0.15f, 0.15f, 0.85f, GetContrastColor(), 5f);
        DrawLine(0.15f, 0.15f, 0.85f, 0.85f, SKColors.Red, 3f);
        DrawLine(0.85f, 0.15f, 0.15f, 0.85f, SKColors.Red, 3f);
    }
}

/// <summary>
/// Plain property bag with no validation: every setter stores its value as given. Until set, the
/// fields hold 0, false or null.
/// </summary>
internal sealed class ItemProperties
{
    private float width;
    private float height;
    private bool visible;
    private int index;
    private int count;
    private StructuralMember material;
    private NodeLine owner;

    public float GetWidth()
    {
        return width;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    public float GetHeight()
    {
        return height;
    }

    public void SetHeight(float value)
    {
        height = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public StructuralMember GetMaterial()
    {
        return material;
    }

    public void SetMaterial(StructuralMember value)
    {
        material = value;
    }

    public NodeLine GetOwner()
    {
        return owner;
    }

    public void SetOwner(NodeLine value)
    {
        owner = value;
    }
}

/// <summary>
/// Correction created with an empty name whose Apply leaves every layer unchanged.
/// </summary>
internal sealed class NoOpHandler : CorrectionBase
{
    public NoOpHandler() : base(string.Empty)
    {
    }

    public override void Apply(BuildLayer layer)
    {
    }
}
