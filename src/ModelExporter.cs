/*
 * Writes the open print session back to its project folder in four ordered steps: it rebuilds the
 * manifest's model list and change log from the scene and saves it as JSON, saves the project
 * file, writes a folder for each scene object, and renders a whole-scene preview. Model ids and
 * URIs are assigned in the manifest step, and the model export looks models up by name, so it
 * depends on that step having run first. The first step to fail logs a message and stops the run,
 * and files already written stay in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

using SkiaSharp;

using FCore.objects;

internal sealed class ModelExporter : ExportTask
{
    /// <summary>The target is the session's project folder, so no path is given.</summary>
    public ModelExporter(ExportContext2 context, LogCallback log) : base(context, log, string.Empty, false)
    {
    }

    /// <summary>
    /// Each step logs its own error before returning false, so Run only reports the outcome, and
    /// EndExport is reached only when all four steps succeed.
    /// </summary>
    protected override void Run()
    {
        BeginExport();

        if (!updateManifest())
        {
            // A failed step passes true to the callback; only full success passes false, as
            // the other exports do.
            completionCallback?.Invoke(true, null);

            return;
        }

        if (!saveProject())
        {
            completionCallback?.Invoke(true, null);

            return;
        }

        if (!exportModels())
        {
            completionCallback?.Invoke(true, null);

            return;
        }

        if (!exportPreview())
        {
            completionCallback?.Invoke(true, null);

            return;
        }

        EndExport();

        completionCallback?.Invoke(false, null);
    }

    /// <summary>
    /// Compares the scene with the models loaded from the session and records the differences as
    /// change-log entries. It then rebuilds the settings' model path list, fills in ids, URIs and
    /// measurements for every scene object, and writes the manifest. Returns false if the models
    /// folder is missing or the manifest cannot be written.
    /// </summary>
    private bool updateManifest()
    {
        List<ChangeLogEntry> changes = new List<ChangeLogEntry>();

        // When no models are loaded, no change entries are made at all.
        if (PrintSessionLoader.GetModels() != null)
        {
            foreach (ObjectGroup item in SceneState.stlObjects)
            {
                // A scene object whose name matches no loaded model gets an entry with one
                // operation string, and the next loop gives loaded models that are missing from
                // the scene an entry with another. Matching is by name only.
                if (PrintSessionLoader.GetModels().Where(m => m.name.Equals(item.Name)).Count() != 0)
                {
                    continue;
                }

                ChangeLogEntry entry = new ChangeLogEntry() { operation = EncodedStringTable.LookupString(-2032617437) };
                DateTime now = DateTime.UtcNow;
                entry.timestamp = now.ToString(EncodedStringTable.LookupString(-2032523134));
                entry.user = Environment.UserName;
                entry.model = item.Name;
                changes.Add(entry);
            }

            foreach (PartInfo model in PrintSessionLoader.GetModels())
            {
                if (SceneState.stlObjects.Where(s => s.Name == model.name).Count() != 0)
                {
                    continue;
                }

                ChangeLogEntry entry = new ChangeLogEntry() { operation = EncodedStringTable.LookupString(-2032617422) };
                DateTime now = DateTime.UtcNow;
                entry.timestamp = now.ToString(EncodedStringTable.LookupString(-2032523134));
                entry.user = Environment.UserName;
                entry.model = model.name;
                changes.Add(entry);
            }

            // The same entries go to the session-wide log here and, filtered by model name, to
            // each scene model's own log further down.
            PrintSessionLoader.GetSettings().modifications.AddRange(changes);
        }

        string modelsDirectory = PrintSessionLoader.GetBaseDirectory() + FileSystemHelper.GetSeparator() +
            EncodedStringTable.LookupString(-2032617444) + FileSystemHelper.GetSeparator();

        if (!Directory.Exists(modelsDirectory))
        {
            return false;
        }

        // New ids continue from the number of existing model subfolders: with 3 folders, two new
        // scene objects get ids "4" and "5". Models that are already loaded keep their stored ids.
        int lastId = Directory.GetDirectories(modelsDirectory).Length;

        // Rebuilt from scratch, so the list follows scene order and drops models no longer in the
        // scene. With no loaded models, every scene object is added as a new model.
        PrintSessionLoader.GetSettings().models.Clear();
        PrintSessionLoader.SetModels(PrintSessionLoader.GetModels() ?? new List<PartInfo>());

        foreach (ObjectGroup item in SceneState.stlObjects)
        {
            PartInfo model = PrintSessionLoader.GetModels().FirstOrDefault(m => m.name == item.Name);

            if (model == null)
            {
                model = new PartInfo();
                model.version = EncodedStringTable.LookupString(-2032432421);
                model.name = item.Name;
                lastId++;
                model.id = lastId.ToString();
                PrintSessionLoader.GetModels().Add(model);
            }

            // The settings path, modelUri and supportsUri share one prefix built from the selected
            // model name, the settings Id and the model id, and differ only in their final
            // looked-up suffix.
            string modelPath = EncodedStringTable.LookupString(-2032617455) + PrintSessionLoader.GetSelectedModelName() +
                EncodedStringTable.LookupString(-2032617374) + PrintSessionLoader.GetSettings().Id +
                EncodedStringTable.LookupString(-2032617396) + model.id + EncodedStringTable.LookupString(-2032617405);
            PrintSessionLoader.GetSettings().models.Add(modelPath);

            model.modelUri = EncodedStringTable.LookupString(-2032617455) + PrintSessionLoader.GetSelectedModelName() +
                EncodedStringTable.LookupString(-2032617374) + PrintSessionLoader.GetSettings().Id +
                EncodedStringTable.LookupString(-2032617396) + model.id + EncodedStringTable.LookupString(-2032617299);
            model.supportsUri = EncodedStringTable.LookupString(-2032617455) + PrintSessionLoader.GetSelectedModelName() +
                EncodedStringTable.LookupString(-2032617374) + PrintSessionLoader.GetSettings().Id +
                EncodedStringTable.LookupString(-2032617396) + model.id + EncodedStringTable.LookupString(-2032617282);

            // supportsUri is kept only when HasOnlyDrawable is true for the object; otherwise it
            // is set to null.
            if (!item.HasOnlyDrawable())
            {
                model.supportsUri = null;
            }

            // Computed here: the cached values stay 0 until a panel or preview asks for them.
            model.volume_mm3 = item.ComputeVolume();
            model.surface_mm2 = item.ComputeSurfaceArea();
            model.supportRatio = item.GetInkjetHeight() / item.GetVolume();

            if (model.modifications == null)
            {
                model.modifications = new List<ChangeLogEntry>();
            }

            // Entries are picked by whether their model field matches the model name.
            model.modifications.AddRange(changes.Where(c => c.model == model.name));
        }

        // FileMode.Create truncates any existing manifest, and the options indent the JSON. Any
        // exception, including a failed open, is logged and makes the step return false.
        try
        {
            using (FileStream stream = new FileStream(PrintSessionLoader.GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                EncodedStringTable.LookupString(-2032617334), FileMode.Create))
            {
                JsonSerializerOptions options = new JsonSerializerOptions();
                options.WriteIndented = true;
                JsonSerializer.Serialize<ProjectManifest>(stream, PrintSessionLoader.GetSettings(), options);
            }
        }
        catch (Exception exc)
        {
            AddInfo(EncodedStringTable.LookupString(-2032617322) + exc.Message + Environment.NewLine);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves through ProjectFile into the directory that EnsureOutputDirectory returns. Any
    /// exception from Start2 is logged with an "Error: " prefix and fails the step.
    /// </summary>
    private bool saveProject()
    {
        ProjectFile project = new ProjectFile(null, null, PrintSessionLoader.EnsureOutputDirectory(), false);

        try
        {
            project.Start2(true);
        }
        catch (Exception exc)
        {
            string message = "Error: " + exc.Message + Environment.NewLine;

            AddInfo(message);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes one subfolder per scene object, named by its model id. Each holds the model's JSON, a
    /// binary of its own meshes, a binary of its children's meshes when there are any, and a
    /// 256x256 PNG thumbnail. The first failure returns false, so later objects are not written.
    /// </summary>
    private bool exportModels()
    {
        int index = 0;

        foreach (ObjectGroup item in SceneState.stlObjects)
        {
            // index is 1-based, so progress runs from 1 of N to N of N.
            index++;
            ProgressReporter.Report(index, SceneState.stlObjects.Count, EncodedStringTable.LookupString(-2032617695) + item.Name);

            // path holds the file currently being written, so the error messages below can name
            // it.
            string path = string.Empty;

            PartInfo model = PrintSessionLoader.GetModels().FirstOrDefault(m => m.name == item.Name);

            // Scene objects with no model of the same name are skipped, though updateManifest has
            // already added one for each scene object.
            if (model == null)
            {
                continue;
            }

            string directory = PrintSessionLoader.GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                EncodedStringTable.LookupString(-2032617724) + FileSystemHelper.GetSeparator() + model.id;

            try
            {
                path = directory + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617703);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    JsonSerializerOptions options = new JsonSerializerOptions();
                    options.WriteIndented = true;
                    JsonSerializer.Serialize<PartInfo>(stream, model, options);
                }
            }
            catch (Exception exc)
            {
                AddInfo(EncodedStringTable.LookupString(-2032617622) + path + EncodedStringTable.LookupString(-2032509674) +
                    exc.Message + Environment.NewLine);

                return false;
            }

            try
            {
                path = directory + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617657);
                WriteMeshBinary(path, item.GetMeshes());

                // The meshes of all children are gathered into one list and written to a second
                // file only when at least one exists.
                List<MeshModel> attached = item.GetChildren().SelectMany(child => child.GetMeshes()).ToList();

                if (attached.Count > 0)
                {
                    path = directory + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617641);
                    WriteMeshBinary(path, attached);
                }
            }
            catch (Exception exc)
            {
                AddInfo(EncodedStringTable.LookupString(-2032617566) + path + EncodedStringTable.LookupString(-2032509674) +
                    exc.Message + Environment.NewLine);

                return false;
            }

            try
            {
                // Renders a 256x256 image on a white background with this object passed to the
                // renderer, then encodes it as PNG at quality 100 into the model folder.
                SKBitmap thumbnail = AppHost.Renderer.RenderImage(256, 256, true, SKColors.White, false, item);

                using (FileStream stream = new FileStream(directory + FileSystemHelper.GetSeparator() +
                    EncodedStringTable.LookupString(-2032468572), FileMode.Create))
                {
                    thumbnail.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                }
            }
            catch (Exception exc)
            {
                AddInfo(EncodedStringTable.LookupString(-2032617577) + exc.Message + Environment.NewLine);

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Renders an 800x600 image with no object passed and saves it in the base directory, under the
    /// same looked-up file name that each model folder uses for its thumbnail.
    /// </summary>
    private bool exportPreview()
    {
        try
        {
            SKBitmap preview = AppHost.Renderer.RenderImage(800, 600, true, SKColors.White, false, null);

            using (FileStream stream = new FileStream(PrintSessionLoader.GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                EncodedStringTable.LookupString(-2032468572), FileMode.Create))
            {
                preview.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
            }
        }
        catch (Exception exc)
        {
            AddInfo(EncodedStringTable.LookupString(-2032617487) + exc.Message + Environment.NewLine);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the raw ASCII bytes of a looked-up header string with no length prefix. These are
    /// followed by the int 0x12345678, the int 1, and then the total point and triangle counts over
    /// all meshes.
    /// </summary>
    public void WriteMeshBinary(string path, List<MeshModel> meshes)
    {
        using (Stream stream = new FileStream(path, FileMode.Create))
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032617937)));
            writer.Write(0x12345678);
            writer.Write(1);

            // The counts are totals: meshes with 4 and 6 vertices and with 2 and 8 triangles give
            // 10 points and 10 triangles.
            int triangleCount = meshes.Sum(m => m.GetTriangles().Length);
            int pointCount = meshes.Sum(m => m.GetVertices().Length);

            writer.Write(pointCount);
            writer.Write(triangleCount);

            // Each mesh writes its vertices and then its triangles, so the vertex and index blocks
            // alternate mesh by mesh.
            foreach (MeshModel mesh in meshes)
            {
                foreach (Vector33 vertex in mesh.GetVertices())
                {
                    // Each vertex passes through the mesh's TransformPoint first, and each
                    // coordinate is widened to an 8-byte double, which makes 24 bytes per point.
                    Vector33 point = mesh.TransformPoint(vertex);
                    writer.Write((double)point.X);
                    writer.Write((double)point.Y);
                    writer.Write((double)point.Z);
                }

                foreach (Triangle2 triangle in mesh.GetTriangles())
                {
                    IntTriple indices = triangle.Indices;
                    writer.Write(indices[0]);
                    writer.Write(indices[1]);
                    writer.Write(indices[2]);
                }
            }
        }
    }
}
