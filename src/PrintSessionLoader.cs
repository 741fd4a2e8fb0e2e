/*
 * Loads a print session from a folder and drives a panel whose work runs in a script host.
 * PrintSessionLoader.Execute reads a JSON manifest from the base directory, copies its machine,
 * material and placement values into SceneState, and merges any existing project file from the
 * output path. It then reads one JSON descriptor and one binary mesh file for each manifest model
 * entry. The directories, manifest, model list and selected model name are static, so every loader
 * instance shares them, and the base directory must be set before Execute runs. ProcessHost passes
 * each step and event to the shared ScriptHost as an embedded stream, a key and an argument array,
 * and SampleTriangleDrawer paints a small icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

internal sealed partial class ProcessHost : PanelBase
{
    /// <summary>
    /// Panel state that ExchangeControls can swap in one call: its ref parameters follow the same
    /// sequence of label, frame, color, progress, option and button fields.
    /// </summary>
    private LicenseManager2 licenseManager;
    private bool optionFlag;
    private LabelControl firstLabel;
    private IFrameSettings firstFrameSettings;
    private INamedColorItem firstColorItem;
    private INamedColorItem secondColorItem;
    private ProgressBar progressBar;
    private Button2 firstButton;
    private LabelControl secondLabel;
    private IFrameSettings secondFrameSettings;
    private IOptionItem optionItem;
    private Button2 secondButton;
    private Button2 thirdButton;
    private INamedColorItem thirdColorItem;
    private Button2 fourthButton;
    private LabelControl thirdLabel;
    private IFrameSettings thirdFrameSettings;
    private Button2 fifthButton;
    private INamedColorItem fourthColorItem;
    private Button2 sixthButton;

    /// <summary>
    /// Each handler fetches the shared host and opens a new embedded stream on every call, then
    /// passes a fixed key with the panel as the first array element; the key string goes to the
    /// host unchanged.
    /// </summary>
    private void RunFirstStep()
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "craLU?!Lac", new object[] { this });
    }

    public override void RunSecondStep()
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "%Tlq=?!LaZ", new object[] { this });
    }

    /// <summary>
    /// Event handlers add the sender and the event args after the panel, so the host receives three
    /// arguments in this order.
    /// </summary>
    private void OnFirstEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "Puq6o?!L`3", new object[] { this, sender, e });
    }

    private void OnSecondEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                ",$8&Q?!L`-", new object[] { this, sender, e });
    }

    private void OnThirdEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "93>D%?!L`'", new object[] { this, sender, e });
    }

    private void OnFourthEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "TNGE%?!L`%", new object[] { this, sender, e });
    }

    private void OnFifthEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "EEHFK?!L`[", new object[] { this, sender, e });
    }

    private void OnSixthEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "$WpV:?!L`R", new object[] { this, sender, e });
    }

    private void RunThirdStep()
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                ";cm7-?!LaX", new object[] { this });
    }

    protected override void OnSeventhEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "r`EB.?!L`P", new object[] { this, sender, e });
    }

    protected override void OnEighthEvent(object sender, EventArgs e)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "HWXKU?!L_Y", new object[] { this, sender, e });
    }

    /// <summary>
    /// The position of each value in the array below is the contract with the host: index 0 is the
    /// machine, 1 the text, 2 to 4 the flags, and 5 to 22 the controls in parameter order. The last
    /// element, currentMachine, is passed by value and is never copied back.
    /// </summary>
    private static void ExchangeControls(ref IPrintMachine machine, ref string text, ref bool firstFlag,
        ref bool secondFlag, ref bool thirdFlag, ref LabelControl firstLabelControl,
        ref IFrameSettings firstFrame, ref INamedColorItem firstColor, ref INamedColorItem secondColor,
        ref ProgressBar progress, ref Button2 firstButtonControl, ref LabelControl secondLabelControl,
        ref IFrameSettings secondFrame, ref IOptionItem option, ref Button2 secondButtonControl,
        ref Button2 thirdButtonControl, ref INamedColorItem thirdColor, ref Button2 fourthButtonControl,
        ref LabelControl thirdLabelControl, ref IFrameSettings thirdFrame, ref Button2 fifthButtonControl,
        ref INamedColorItem fourthColor, ref Button2 sixthButtonControl, IPrintMachine currentMachine)
    {
        object[] arguments = new object[]
        {
            machine, text, firstFlag, secondFlag, thirdFlag, firstLabelControl, firstFrame, firstColor,
            secondColor, progress, firstButtonControl, secondLabelControl, secondFrame, option,
            secondButtonControl, thirdButtonControl, thirdColor, fourthButtonControl, thirdLabelControl,
            thirdFrame, fifthButtonControl, fourthColor, sixthButtonControl, currentMachine
        };
        ScriptHost host = ResourceLoader.GetSharedInstance();
        System.IO.Stream stream = ResourceLoader.OpenEmbeddedStream();
        // The finally block writes the array back into the ref parameters even when the host call
        // throws, so any values the host stored before failing still reach the caller.
        try
        {
            host.arrw(stream, "F')XM?!L_\\", arguments);
        }
        finally
        {
            // The casts rely on the host keeping each slot's type; if a bool slot became null,
            // unboxing it would throw while the original exception is pending.
            machine = (IPrintMachine)arguments[0];
            text = (string)arguments[1];
            firstFlag = (bool)arguments[2];
            secondFlag = (bool)arguments[3];
            thirdFlag = (bool)arguments[4];
            firstLabelControl = (LabelControl)arguments[5];
            firstFrame = (IFrameSettings)arguments[6];
            firstColor = (INamedColorItem)arguments[7];
            secondColor = (INamedColorItem)arguments[8];
            progress = (ProgressBar)arguments[9];
            firstButtonControl = (Button2)arguments[10];
            secondLabelControl = (LabelControl)arguments[11];
            secondFrame = (IFrameSettings)arguments[12];
            option = (IOptionItem)arguments[13];
            secondButtonControl = (Button2)arguments[14];
            thirdButtonControl = (Button2)arguments[15];
            thirdColor = (INamedColorItem)arguments[16];
            fourthButtonControl = (Button2)arguments[17];
            thirdLabelControl = (LabelControl)arguments[18];
            thirdFrame = (IFrameSettings)arguments[19];
            fifthButtonControl = (Button2)arguments[20];
            fourthColor = (INamedColorItem)arguments[21];
            sixthButtonControl = (Button2)arguments[22];
        }
    }

    /// <summary>
    /// Passes the panel, the license manager and the machine to the host in that order.
    /// </summary>
    private void ApplyLicense(LicenseManager2 manager, IPrintMachine machine)
    {
        ResourceLoader.GetSharedInstance().
            arrw(ResourceLoader.OpenEmbeddedStream(),
                "^fXfE?!Lam", new object[] { this, manager, machine });
    }
}

/// <summary>
/// Draws an icon in unit coordinates, where 0 to 1 spans the drawing area.
/// </summary>
internal sealed class SampleTriangleDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Four stroked, filled triangles fan out from the points (0,0) and (0.3,0.6), and together
        // cover the left part of the unit square.
        this.DrawPolygon(new SKPoint[] { new(0, 0), new(0.8f, 0), new(0.8f, 0.3f) }, ColorPalette.GetStrokePaint(),
            true, EncodedStringTable.LookupString(-2032477923), 1.0f);
        this.DrawPolygon(new SKPoint[] { new(0, 0), new(0.8f, 0.3f), new(0.3f, 0.6f) }, ColorPalette.GetStrokePaint(),
            true, EncodedStringTable.LookupString(-2032477923), 1.0f);
        this.DrawPolygon(new SKPoint[] { new(0, 0), new(0.3f, 0.6f), new(0, 1) }, ColorPalette.GetStrokePaint(),
            true, EncodedStringTable.LookupString(-2032477923), 1.0f);
        this.DrawPolygon(new SKPoint[] { new(0, 1), new(0.3f, 0.6f), new(0.3f, 1) }, ColorPalette.GetStrokePaint(),
            true, EncodedStringTable.LookupString(-2032477923), 1.0f);
        // The highlight triangle shares its edge from (0.8,0.3) to (0.3,0.6) with the second
        // triangle, and it is drawn after that triangle so it paints on top.
        SKPoint[] highlight =
        {
            new(0.8f, 0.8f), new(0.8f, 0.3f), new(0.3f, 0.6f)
        };
        this.DrawPolygon(highlight, SKColors.LightGray, true, EncodedStringTable.LookupString(-2032477923), 1.0f);
        // The red line is drawn last and follows that shared edge, so it stays visible over both
        // fills.
        this.DrawLine(0.3f, 0.6f, 0.8f, 0.3f,
            SKColors.Red, 2.0f);
    }
}

/// <summary>
/// Import operation that builds a scene from a session folder; the static fields below outlive any
/// single instance.
/// </summary>
internal sealed class PrintSessionLoader : ImportOperation
{
    /// <summary>
    /// Root folder that every manifest, descriptor and project path is built from; string
    /// concatenation treats a null value as empty.
    /// </summary>
    private static string baseDirectory;
    private static string outputDirectory;
    private static bool hasLoadedModels;
    /// <summary>
    /// Manifest that LoadManifest deserialized most recently; ApplyManifestSettings and LoadModels
    /// read it.
    /// </summary>
    private static ProjectManifest settings;
    private static List<PartInfo> models;
    private ProjectFileLoader projectLoader;
    /// <summary>
    /// This is set only while empty, so a name chosen in an earlier session stays for later ones.
    /// </summary>
    private static string selectedModelName;

    /// <summary>
    /// The base constructor receives both callbacks unchanged; the three flags set the import
    /// behaviour before Execute runs.
    /// </summary>
    public PrintSessionLoader(
        MessageCallback messageCallback,
        LogCallback logCallback) : base(messageCallback, logCallback)
    {
        this.HasMeshData = false;
        this.AutoArrangeEnabled = true;
        this.ResetViewOnFinish = true;
    }

    public static string GetBaseDirectory()
    {
        return baseDirectory;
    }

    public static void SetBaseDirectory(
        string value)
    {
        baseDirectory = value;
    }

    public static string GetOutputDirectory()
    {
        return outputDirectory;
    }

    public static void SetOutputDirectory(
        string value)
    {
        outputDirectory = value;
    }

    public static bool GetHasLoadedModels()
    {
        return hasLoadedModels;
    }

    public static void SetHasLoadedModels(
        bool value)
    {
        hasLoadedModels = value;
    }

    public static ProjectManifest GetSettings()
    {
        return settings;
    }

    public static void SetSettings(
        ProjectManifest value)
    {
        settings = value;
    }

    public static List<PartInfo> GetModels()
    {
        return models;
    }

    public static void SetModels(
        List<PartInfo> value)
    {
        models = value;
    }

    private ProjectFileLoader GetProjectLoader()
    {
        return projectLoader;
    }

    private void SetProjectLoader(
        ProjectFileLoader value)
    {
        projectLoader = value;
    }

    public static string GetSelectedModelName()
    {
        return selectedModelName;
    }

    public static void SetSelectedModelName(
        string value)
    {
        selectedModelName = value;
    }

    /// <summary>
    /// Accepts four or five arguments; only the first and third are compared with fixed strings,
    /// and the second, fourth and fifth are not checked. A null array throws a
    /// NullReferenceException at the length check.
    /// </summary>
    public static bool ValidateArguments(
        string[] arguments)
    {
        if (arguments.Length < 4 || arguments.Length > 5)
        {
            return false;
        }

        if (arguments[0] != EncodedStringTable.LookupString(-2032617930))
        {
            return false;
        }

        if (arguments[2] != EncodedStringTable.LookupString(-2032617982))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the project file path and makes sure its parent folder exists; the file itself is
    /// not created.
    /// </summary>
    public static string EnsureOutputDirectory()
    {
        string path = GetBaseDirectory() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617876) +
                      FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617885) +
                      ColorPalette.GetMissingText();
        // The folder that is checked and created stops before the last path part, and
        // CreateDirectory also creates any missing parent folders.
        if (System.IO.Directory.Exists(GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                                       EncodedStringTable.LookupString(-2032617876) + FileSystemHelper.GetSeparator()) != true)
        {
            System.IO.Directory.CreateDirectory(GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                EncodedStringTable.LookupString(-2032617876) + FileSystemHelper.GetSeparator());
        }

        return path;
    }

    /// <summary>
    /// The steps run in a fixed order: settings are applied only after the manifest loads, and
    /// models load only after the project file step. The bool that LoadModels returns is not used
    /// here.
    /// </summary>
    protected override void Execute()
    {
        if (LoadManifest() != true)
        {
            return;
        }

        ApplyManifestSettings();
        if (LoadProjectFile() != true)
        {
            return;
        }

        LoadModels();
    }

    /// <summary>
    /// Each failure (missing file, read error, empty content, bad JSON) writes a message through
    /// AddInfo and returns false, which stops Execute before it applies any settings.
    /// </summary>
    private bool LoadManifest()
    {
        string manifestPath = GetBaseDirectory() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032617334);
        string content = null;
        if (System.IO.File.Exists(manifestPath) == true)
        {
            try
            {
                using System.IO.Stream stream = System.IO.File.OpenRead(GetBaseDirectory() + FileSystemHelper.GetSeparator() +
                                                                        EncodedStringTable.LookupString(-2032617334));
                // Passing true lets the reader detect a byte order mark and override the UTF-8
                // default.
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, true))
                {
                    content = reader.ReadToEnd();
                }
            }
            catch (System.Exception exception)
            {
                AddInfo(EncodedStringTable.LookupString(-2032617871) + exception.Message + System.Environment.NewLine);
                return false;
            }
        }
        else
        {
            AddInfo(EncodedStringTable.LookupString(-2032617810) + manifestPath + System.Environment.NewLine);
            return false;
        }

        if (String.IsNullOrEmpty(content) == true)
        {
            AddInfo(EncodedStringTable.LookupString(-2032617842) + manifestPath + System.Environment.NewLine);
            return false;
        }

        try
        {
            SetSettings(System.Text.Json.JsonSerializer.Deserialize<ProjectManifest>(content, JsonFile.CreateJsonOptions(false)));
        }
        catch (System.Exception exception)
        {
            AddInfo(EncodedStringTable.LookupString(-2032617839) + exception.Message + System.Environment.NewLine);
            return false;
        }

        // Runs only after a successful deserialization, so it works on the settings that were just
        // loaded.
        GetSettings().ReadProjectExtras();
        return true;
    }

    /// <summary>
    /// Stores the project path through SetFilePath, then copies the project's groups and linked
    /// copies into this operation. A missing project file is not an error, and the method returns
    /// true in every path that does not throw.
    /// </summary>
    private bool LoadProjectFile()
    {
        SetFilePath(EnsureOutputDirectory());
        if (System.IO.File.Exists(GetFilePath()) == true)
        {
            try
            {
                SetProjectLoader(new ProjectFileLoader(null, null, GetFilePath()));
                GetProjectLoader().Start2(true);
                // Each loaded group goes into both Objects and ProcessedObjects, so a later
                // LoadModels match sees these groups by label.
                foreach (ObjectGroup group in GetProjectLoader().Objects)
                {
                    Objects.Add(group);
                    ProcessedObjects.Add(group);
                }

                foreach (FCore.fobject.FLinkedCopy copy in GetProjectLoader().LinkedCopies)
                {
                    LinkedCopies.Add(copy);
                }
            }
            catch (System.Exception exception)
            {
                // The exception is printed to the console and then rethrown, so it leaves Execute.
                Console.WriteLine(exception);
                throw;
            }
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the model list for every call. The first malformed entry, unreadable descriptor or
    /// bad JSON stops the loop and returns false, and the models added before it stay in the list.
    /// </summary>
    private bool LoadModels()
    {
        SetModels(new List<PartInfo>());
        foreach (string model in GetSettings().models)
        {
            // RemoveEmptyEntries drops empty pieces, so repeated separators do not create extra
            // parts.
            string[] parts = model.Split(new string[] { EncodedStringTable.LookupString(-2032513870) },
                StringSplitOptions.RemoveEmptyEntries);
            // An entry needs at least seven parts. With exactly seven parts p0 to p6, the name
            // comes from p1 and the descriptor path is base/p4/p5/p6.
            if (parts.Length < 7)
            {
                AddInfo(string.Concat(EncodedStringTable.LookupString(-2032617788), model));
                return false;
            }

            if (String.IsNullOrEmpty(GetSelectedModelName()))
            {
                SetSelectedModelName(parts[1]);
            }

            string descriptorPath = (GetBaseDirectory() + FileSystemHelper.GetSeparator() + parts[parts.Length - 3] +
                                     FileSystemHelper.GetSeparator() + parts[parts.Length - 2] +
                                     FileSystemHelper.GetSeparator() + parts[parts.Length - 1]);
            // The mesh path is the descriptor path with one fixed substring replaced, so both
            // files sit in the same folder.
            string meshPath = descriptorPath.Replace(EncodedStringTable.LookupString(-2032632908),
                EncodedStringTable.LookupString(-2032618184));
            // An entry whose descriptor file does not exist is skipped without a message.
            if (System.IO.File.Exists(descriptorPath) == true)
            {
                string content = null;
                try
                {
                    using System.IO.Stream stream = System.IO.File.OpenRead(descriptorPath);
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, true)
                          )
                    {
                        content = reader.ReadToEnd();
                    }
                }
                catch (System.Exception exception)
                {
                    AddInfo(EncodedStringTable.LookupString(-2032618189) + descriptorPath +
                            EncodedStringTable.LookupString(-2032521254) + exception.Message +
                            System.Environment.NewLine);
                    return false;
                }

                PartInfo part = null;
                try
                {
                    part = System.Text.Json.JsonSerializer.Deserialize<PartInfo>(content, JsonFile.CreateJsonOptions(false));
                    // If the JSON deserializes to null, this line throws, and the catch below
                    // reports it like any other parse error. The whole manifest entry string is
                    // stored as the local path.
                    part.localPath = model;
                    GetModels().Add(part);
                }
                catch (System.Exception exception)
                {
                    AddInfo(EncodedStringTable.LookupString(-2032618130) + descriptorPath +
                            EncodedStringTable.LookupString(-2032618169) + exception.Message +
                            System.Environment.NewLine);
                    return false;
                }

                // ReadStlFile is not wrapped in a try block here, so its InvalidDataException or
                // an IO error leaves LoadModels and Execute.
                if (System.IO.File.Exists(meshPath) == true && part != null)
                {
                    ModelMatcher matcher = new PrintSessionLoader.ModelMatcher();
                    matcher.MatchedStl = ReadStlFile(meshPath, part.name);
                    // The mesh is added only when no existing object has the same label, so a
                    // group already loaded from the project file is not duplicated.
                    if (System.Linq.Enumerable.
                            Count<ObjectGroup>(Objects, matcher.IsSameFile) ==
                        0)
                    {
                        Objects.Add(matcher.MatchedStl);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Copies manifest values into the shared machine and print profile; it returns early when no
    /// manifest was loaded.
    /// </summary>
    private void ApplyManifestSettings()
    {
        if (GetSettings() == null)
        {
            return;
        }

        SceneState.GetMachine().SizeX = GetSettings().printParameters.sizeX_mm;
        SceneState.GetMachine().SizeY = GetSettings().printParameters.sizeY_mm;
        SceneState.GetMachine().SizeZ = GetSettings().printParameters.sizeZ_mm;
        // Pixel counts come from millimetres and microns. For example, 120 mm at 50 µm gives 120 ×
        // 1000 / 50 = 2400, and the int cast drops any fraction.
        SceneState.GetMachine().PixelsX = (int)(SceneState.GetMachine().SizeX * 1000.0f / GetSettings().printParameters.resolutionX_um);
        SceneState.GetMachine().PixelsY = (int)(SceneState.GetMachine().SizeY * 1000.0f / GetSettings().printParameters.resolutionY_um);
        if (GetSettings().materialParameters != null)
        {
            SceneState.GetPrintProfile().PName = GetSettings().materialParameters.name;
            // Cost and density are scaled by 1000 before they are stored in the profile.
            SceneState.GetPrintProfile().Cost = GetSettings().materialParameters.cost_mm3 * 1000.0f;
            SceneState.GetPrintProfile().Density = GetSettings().materialParameters.density_kg_mm3 * 1000.0f;
            SceneState.GetPrintProfile().CostCurrency = GetSettings().materialParameters.costCurrency;
            // Keeps the first seven characters, so "#11223344" becomes "#112233"; a shorter string
            // throws ArgumentOutOfRangeException.
            SceneState.GetPrintProfile().Color = GetSettings().materialParameters.color.Substring(0, 7);
            SceneState.GetPrintProfile().ShrinkageScaleX = GetSettings().materialParameters.shrinkRatioX;
            SceneState.GetPrintProfile().ShrinkageScaleY = GetSettings().materialParameters.shrinkRatioY;
            // Shrinkage correction is switched on whenever material parameters are present,
            // whatever the ratios are.
            SceneState.GetPrintProfile().ShrinkageScaleCorrection = true;
        }

        if (GetSettings().placementParameters != null)
        {
            SupportOptions placement = GetSettings().placementParameters;
            placement.nestingMode.Equals(EncodedStringTable.LookupString(-2032618150));

            System.Guid profileId = System.Guid.Empty;
            // A profile is selected only when the text parses as a Guid; otherwise the current
            // selection stays.
            if (System.Guid.TryParse(placement.supportProfile, out profileId) == true)
            {
                SceneState.SelectSupportProfile(profileId);
            }

            // The angle goes to whichever support profile is current, which may be one chosen
            // before this call when the Guid did not parse.
            if (SceneState.GetSupportProfile() != null)
            {
                SceneState.GetSupportProfile().CriticalAngle = placement.criticalOverhangAngle_degree;
            }

            placement.optimizationMode.Equals(EncodedStringTable.LookupString(-2032618076));
            placement.optimizationMode.Equals(EncodedStringTable.LookupString(-2032618059));
            placement.optimizationMode.Equals(EncodedStringTable.LookupString(-2032618109));
        }
    }

    /// <summary>
    /// Reads a binary mesh: a 24-byte skipped header, an int32 vertex count, an int32 triangle
    /// count, then three doubles per vertex and three int32 indices per triangle. FileMode.Open
    /// throws if the file is missing.
    /// </summary>
    public ObjectGroup ReadStlFile(string path, string name)
    {
        using (System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open))
        {
            // The bounds start inverted, so the first vertex replaces both min and max.
            Vector33 min = new Vector33(System.Single.MaxValue);
            Vector33 max = new Vector33(System.Single.MinValue);
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
            {
                reader.ReadBytes(24);
                int vertexCount = reader.ReadInt32();
                int triangleCount = reader.ReadInt32();
                // The header has already been read, so the remaining bytes are what the vertex and
                // triangle data must fit in.
                long remainingBytes = stream.Length - stream.Position;
                // The check uses long arithmetic so that large counts cannot overflow. For
                // example, 3 vertices and 1 triangle need 3 × 24 + 1 × 12 = 84 bytes.
                if (vertexCount < 0 || triangleCount < 0 ||
                    (long)vertexCount * 24L + (long)triangleCount * 12L > remainingBytes)
                {
                    throw new System.IO.InvalidDataException();
                }

                // The arrays are sized from the checked counts before filling, and each object
                // gets the next scene color.
                Mesh mesh = new Mesh(SceneState.NextObjectColor());
                mesh.SetTriangleArray(new Triangle2[triangleCount]);
                mesh.SetVertexArray(new Vector33[vertexCount]);
                mesh.ReserveIndices();
                for (int vertexIndex = 0; vertexIndex < vertexCount; vertexIndex++)
                {
                    // Coordinates are stored as doubles in the file and narrowed to float here.
                    Vector33 vertex = new Vector33((float)reader.ReadDouble(), (float)reader.ReadDouble(), (float)reader.ReadDouble());
                    mesh.GetVertices()[vertexIndex] = vertex;
                    max = Vector33.ComponentMax(vertex, max);
                    min = Vector33.ComponentMin(vertex, min);
                }

                for (int triangleIndex = 0; triangleIndex < triangleCount; triangleIndex++)
                {
                    // Each index is checked against the vertex count, so a triangle never points
                    // outside the vertex array.
                    mesh.GetTriangles()[triangleIndex].Vertices[0] = ReadVertexIndex(reader, vertexCount);
                    mesh.GetTriangles()[triangleIndex].Vertices[1] = ReadVertexIndex(reader, vertexCount);
                    mesh.GetTriangles()[triangleIndex].Vertices[2] = ReadVertexIndex(reader, vertexCount);
                }

                // Bounds come from the min and max gathered while reading; normals are computed
                // from the finished triangles before the build completes.
                mesh.SetBoundsFromBox(new BoundingBox2(min, max));
                mesh.RecomputeNormals();
                mesh.FinishBuild(60, 40, true);

                return new ObjectGroup(name, mesh);
            }
        }
    }

    /// <summary>
    /// Reads one int32 index and rejects values outside 0 to vertexCount − 1 with
    /// InvalidDataException.
    /// </summary>
    private static int ReadVertexIndex(System.IO.BinaryReader reader, int vertexCount)
    {
        int index = reader.ReadInt32();
        if (index < 0 || index >= vertexCount)
        {
            throw new System.IO.InvalidDataException();
        }

        return index;
    }

    /// <summary>
    /// Holds the newly read group so that IsSameFile can be passed to Count as a predicate.
    /// </summary>
    private sealed class ModelMatcher
    {
        public ObjectGroup MatchedStl;

        internal bool IsSameFile(
            ObjectGroup group)
        {
            // Compares labels only, so two different meshes with the same label count as the same
            // file.
            return group.Label == this.MatchedStl.Label;
        }
    }
}
