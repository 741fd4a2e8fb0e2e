/*
 * Loads a print job from a base folder: the project configuration JSON, whose values go into the
 * selected machine, print profile and support profile settings, then an optional saved project
 * file, then the per-model JSON descriptors and binary meshes the configuration lists. Execute
 * runs these steps in that order and stops early when the configuration cannot be loaded. Base
 * path, configuration, model list and profile name are static, so every instance shares them and
 * they persist between runs. Only the loaded project document belongs to one instance. Meshes join
 * the inherited importedObjects list unless an object with the same name is already there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using FCore.fobject;
using FCore.objects;

internal sealed class ActiveWork : ModelImporter
{
    /// <summary>
    /// Root folder for every path built here; it must be set before EnsureJobDirectory, Execute or
    /// any loader runs.
    /// </summary>
    private static string basePath;
    private static string resourceFolder;
    private static bool isInitialized;
    private static ProjectConfig projectConfig;
    /// <summary>
    /// Replaced by a new list on each LoadModels call, then filled with one descriptor per entry
    /// whose info file exists and parses.
    /// </summary>
    private static List<ModelInfo> models;
    private ProjectFileDocument document;
    /// <summary>
    /// Filled from the second field of the first model entry, and only while it is null or empty,
    /// so a value set earlier survives later runs.
    /// </summary>
    private static string profileName;

    /// <summary>
    /// Sets inherited import options: imported meshes are not reused, parts are arranged
    /// automatically and the view is refreshed after import.
    /// </summary>
    public ActiveWork(CommandCallback callback, LogCallback log) : base(callback, log)
    {
        useImportedMeshes = false;
        autoArrangeParts = true;
        refreshViewAfterImport = true;
    }

    public static string GetBasePath() => basePath;

    public static void SetBasePath(string value) => basePath = value;

    public static string GetResourceFolder() => resourceFolder;

    public static void SetResourceFolder(string value) => resourceFolder = value;

    public static bool GetIsInitialized() => isInitialized;

    public static void SetIsInitialized(bool value) => isInitialized = value;

    public static ProjectConfig GetProjectConfig() => projectConfig;

    public static void SetProjectConfig(ProjectConfig value) => projectConfig = value;

    public static List<ModelInfo> GetModels() => models;

    public static void SetModels(List<ModelInfo> value) => models = value;

    private ProjectFileDocument GetDocument() => document;

    private void SetDocument(ProjectFileDocument value) => document = value;

    public static string GetProfileName() => profileName;

    public static void SetProfileName(string value) => profileName = value;

    /// <summary>
    /// Accepts only four or five arguments where the first and third equal fixed resource strings;
    /// the second, fourth and optional fifth are not checked here.
    /// </summary>
    public static bool ValidateArguments(string[] args)
    {
        if (args.Length < 4 || args.Length > 5)
        {
            return false;
        }

        if (args[0] != ResourceStrings.GetString(1582408583))
        {
            return false;
        }

        if (args[2] != ResourceStrings.GetString(1582408627))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the job file path as base path, separator, a fixed job folder, separator, then a
    /// fixed file name joined with ThemeConfig.GetMissingText(). It creates the folder if absent
    /// and returns the file path, not the folder, without creating the file.
    /// </summary>
    public static string EnsureJobDirectory()
    {
        string separator = FileUtils.GetDirectorySeparator();
        string jobFolder = GetBasePath() + separator + ResourceStrings.GetString(1582410845) + separator;
        string path = jobFolder + ResourceStrings.GetString(1582410834) + ThemeConfig.GetMissingText();

        if (!Directory.Exists(jobFolder))
        {
            Directory.CreateDirectory(jobFolder);
        }

        return path;
    }

    /// <summary>
    /// Configuration must load before it is applied. The project file must load before the models,
    /// so that objects it restores are already in importedObjects when LoadModels checks mesh
    /// names. The result of LoadModels is ignored, so a failing entry only stops the entries after
    /// it.
    /// </summary>
    protected override void Execute()
    {
        if (!LoadProjectConfig())
        {
            return;
        }

        ApplyProjectConfig();

        if (!LoadProjectFile())
        {
            return;
        }

        LoadModels();
    }

    /// <summary>
    /// Returns false after logging when the configuration file is missing, cannot be read, is empty
    /// or fails to deserialize. On success it stores the configuration and calls ReadProjectExtras
    /// on it.
    /// </summary>
    private bool LoadProjectConfig()
    {
        string path = GetBasePath() + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582408251);
        string json = null;

        if (File.Exists(path))
        {
            try
            {
                using (Stream stream = File.OpenRead(path))
                using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log(ResourceStrings.GetString(1582410816) + ex.Message + Environment.NewLine);
                return false;
            }
        }
        else
        {
            Log(ResourceStrings.GetString(1582410783) + path + Environment.NewLine);
            return false;
        }

        if (string.IsNullOrEmpty(json))
        {
            Log(ResourceStrings.GetString(1582410815) + path + Environment.NewLine);
            return false;
        }

        try
        {
            SetProjectConfig(JsonSerializer.Deserialize<ProjectConfig>(json, PropertyAccess.GetJsonOptions(false)));
        }
        catch (Exception ex)
        {
            Log(ResourceStrings.GetString(1582410784) + ex.Message + Environment.NewLine);
            return false;
        }

        GetProjectConfig().ReadProjectExtras();
        return true;
    }

    /// <summary>
    /// With no file at the job path nothing is loaded and the method still returns true. Read
    /// errors are written to the console and rethrown, so they leave Execute instead of returning
    /// false.
    /// </summary>
    private bool LoadProjectFile()
    {
        SetFilePath(EnsureJobDirectory());

        if (File.Exists(GetFilePath()))
        {
            try
            {
                SetDocument(new ProjectFileDocument(null, null, GetFilePath()));
                GetDocument().Run(true);

                // Objects restored from the file go into skippedObjects as well as
                // importedObjects, unlike meshes added later by LoadModels, which go only into
                // importedObjects.
                foreach (RenderContext item in GetDocument().importedObjects)
                {
                    importedObjects.Add(item);
                    skippedObjects.Add(item);
                }

                foreach (FLinkedCopy copy in GetDocument().linkedCopies)
                {
                    linkedCopies.Add(copy);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        return true;
    }

    /// <summary>
    /// Each configuration entry is split on a resource separator with empty fields dropped and must
    /// give at least seven fields. A short entry, an unreadable info file or a bad descriptor logs
    /// and ends the whole pass; descriptors already added stay in the list.
    /// </summary>
    private bool LoadModels()
    {
        SetModels(new List<ModelInfo>());
        string separator = FileUtils.GetDirectorySeparator();

        foreach (string entry in GetProjectConfig().models)
        {
            string[] parts = entry.Split(new[] { ResourceStrings.GetString(1582503838) }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length < 7)
            {
                Log(ResourceStrings.GetString(1582410997) + entry);
                return false;
            }

            if (string.IsNullOrEmpty(GetProfileName()))
            {
                SetProfileName(parts[1]);
            }

            // Only the last three fields form the info path under the base folder: for fields a to
            // g it is base/e/f/g. The mesh path is the same string with one fixed substring
            // replaced by another.
            string infoPath = string.Concat(GetBasePath(), separator, parts[parts.Length - 3], separator, parts[parts.Length - 2], separator, parts[parts.Length - 1]);
            string meshPath = infoPath.Replace(ResourceStrings.GetString(1582490053), ResourceStrings.GetString(1582410889));

            // An entry whose info file is absent is skipped silently rather than ending the pass.
            if (!File.Exists(infoPath))
            {
                continue;
            }

            string json = null;
            try
            {
                using (Stream stream = File.OpenRead(infoPath))
                using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Log(string.Concat(ResourceStrings.GetString(1582410882), infoPath, ResourceStrings.GetString(1582526108), ex.Message, Environment.NewLine));
                return false;
            }

            // A descriptor is added only after it deserializes and takes the raw entry as
            // SourceEntry; any exception in these steps is logged and ends the pass.
            ModelInfo info = null;
            try
            {
                info = JsonSerializer.Deserialize<ModelInfo>(json, PropertyAccess.GetJsonOptions(false));
                info.SourceEntry = entry;
                GetModels().Add(info);
            }
            catch (Exception ex)
            {
                Log(string.Concat(ResourceStrings.GetString(1582411103), infoPath, ResourceStrings.GetString(1582411126), ex.Message, Environment.NewLine));
                return false;
            }

            // The mesh is optional, so a descriptor without a mesh file is still kept. A mesh
            // whose name matches an object already imported, such as one restored from the project
            // file, is read but not added.
            if (File.Exists(meshPath) && info != null)
            {
                RenderContext model = ReadStlModel(meshPath, info.name);
                if (importedObjects.Count(item => item.Name == model.Name) == 0)
                {
                    importedObjects.Add(model);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Does nothing without a configuration. Sizes are copied in millimetres, and pixel counts are
    /// size times 1000 over resolution in micrometres, truncated to int: 120 mm at 50 µm gives 2400
    /// pixels.
    /// </summary>
    private void ApplyProjectConfig()
    {
        ProjectConfig config = GetProjectConfig();
        if (config == null)
        {
            return;
        }

        AppSettings.GetSelectedMachine().SizeX = config.printParameters.sizeX_mm;
        AppSettings.GetSelectedMachine().SizeY = config.printParameters.sizeY_mm;
        AppSettings.GetSelectedMachine().SizeZ = config.printParameters.sizeZ_mm;
        AppSettings.GetSelectedMachine().PixelsX = (int)(AppSettings.GetSelectedMachine().SizeX * 1000f / config.printParameters.resolutionX_um);
        AppSettings.GetSelectedMachine().PixelsY = (int)(AppSettings.GetSelectedMachine().SizeY * 1000f / config.printParameters.resolutionY_um);

        // Material values are optional. Cost and density are multiplied by 1000, the colour keeps
        // its first seven characters (#112233FF becomes #112233) and shrinkage correction is
        // switched on.
        if (config.materialParameters != null)
        {
            AppSettings.GetPrintProfile().PName = config.materialParameters.name;
            AppSettings.GetPrintProfile().Cost = config.materialParameters.cost_mm3 * 1000f;
            AppSettings.GetPrintProfile().Density = config.materialParameters.density_kg_mm3 * 1000f;
            AppSettings.GetPrintProfile().CostCurrency = config.materialParameters.costCurrency;
            AppSettings.GetPrintProfile().Color = config.materialParameters.color.Substring(0, 7);
            AppSettings.GetPrintProfile().ShrinkageScaleX = config.materialParameters.shrinkRatioX;
            AppSettings.GetPrintProfile().ShrinkageScaleY = config.materialParameters.shrinkRatioY;
            AppSettings.GetPrintProfile().ShrinkageScaleCorrection = true;
        }

        if (config.placementParameters != null)
        {
            SupportOptions placement = config.placementParameters;

            // The support profile is changed only when the identifier parses as a GUID. The
            // critical overhang angle is then written to whichever support profile is current,
            // whether or not a new one was selected.
            if (Guid.TryParse(placement.supportProfile, out Guid profileId))
            {
                AppSettings.SelectSupportProfileById(profileId);
            }

            if (AppSettings.GetSupportProfile() != null)
            {
                AppSettings.GetSupportProfile().CriticalAngle = placement.criticalOverhangAngle_degree;
            }
        }
    }

    /// <summary>
    /// Reads a binary mesh: 24 header bytes are skipped, then a 32-bit vertex count and triangle
    /// count, then each vertex as three doubles narrowed to float, then each triangle as three
    /// 32-bit indices. The mesh is returned wrapped under the given name.
    /// </summary>
    public RenderContext ReadStlModel(string path, string name)
    {
        using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            // Bounds start inverted so the first vertex sets both corners; with zero vertices they
            // stay inverted.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);

            using (var reader = new BinaryReader(stream))
            {
                reader.ReadBytes(24);
                int vertexCount = reader.ReadInt32();
                int triangleCount = reader.ReadInt32();

                // Counts are checked against the bytes left before anything is allocated. Each
                // vertex takes 24 bytes and each triangle 12, so 10 vertices and 4 triangles need
                // 288 bytes. The products are computed as long so large counts cannot wrap around.
                long remaining = stream.Length - stream.Position;
                if (vertexCount < 0 || triangleCount < 0 ||
                    (long)vertexCount * 24L + (long)triangleCount * 12L > remaining)
                {
                    throw new InvalidDataException("Mesh file '" + path + "' declares more vertices or triangles than it contains.");
                }

                // The triangle and vertex arrays are sized from the counts already checked and set
                // before Allocate is called.
                FaceMesh mesh = new FaceMesh(AppSettings.ReserveNextId(triangleCount), AppSettings.NextModelColor());
                mesh.SetTriangles(new Triangle2[triangleCount]);
                mesh.SetVertices(new Vector3[vertexCount]);
                mesh.Allocate();

                for (int i = 0; i < vertexCount; i++)
                {
                    Vector3 vertex = new Vector3((float)reader.ReadDouble(), (float)reader.ReadDouble(), (float)reader.ReadDouble());
                    mesh.GetVertices()[i] = vertex;
                    max = Vector3.Max(vertex, max);
                    min = Vector3.Min(vertex, min);
                }

                for (int i = 0; i < triangleCount; i++)
                {
                    mesh.GetTriangles()[i].VertexIndices[0] = ReadVertexIndex(reader, vertexCount, path);
                    mesh.GetTriangles()[i].VertexIndices[1] = ReadVertexIndex(reader, vertexCount, path);
                    mesh.GetTriangles()[i].VertexIndices[2] = ReadVertexIndex(reader, vertexCount, path);
                }

                mesh.SetBounds(new BoundingBox(min, max));
                mesh.UpdateGeometry();
                mesh.AssignNeighbors(60, 40, true);
                return new RenderContext(name, mesh);
            }
        }
    }

    /// <summary>
    /// Reads one index and throws InvalidDataException unless it lies from 0 to vertexCount - 1;
    /// with 8 vertices, index 8 is rejected.
    /// </summary>
    private static int ReadVertexIndex(BinaryReader reader, int vertexCount, string path)
    {
        int index = reader.ReadInt32();
        if (index < 0 || index >= vertexCount)
        {
            throw new InvalidDataException("Mesh file '" + path + "' contains a vertex index outside the vertex list.");
        }

        return index;
    }
}
