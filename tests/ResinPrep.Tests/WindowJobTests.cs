using System;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class WindowJobTests
{
    // The names DocumentManager registers the window, its tool host and its view under.
    internal static readonly string[] WindowServices = { "GetMainForm", "MainWindow", "Current", "GetInstance", "Instance", "GetView", "GetActiveView", "ajpy", "GetController", "GetMainWindow",
        "GetPanelHost", "GetDialogHost", "Windows", "GetPanels", "GetActiveRenderer", "TrayWorker3ds", "Viewport", "GetViewport", "viewport", "MainView", "GetWorkspace" };

    // Program.RunApplication after the licence key check (MachineProfiles.ApplyProfile in acly): its factories, the window
    // from the dialog factory, registered as the main window; the test's body runs with it, then all is put back.
    internal static void WithMainWindow(Action<DocumentManager> body)
    {
        var settings = SceneState.GetSettings();
        DialogFactory dialogs = AppStartup.dialogFactory;
        ControlFactory controls = AppStartup.notifier;
        int owner = AppStartup.ownerThreadId, uiThread = AppHost.UiThreadId;
        var profile = SceneState.GetPrintProfile();
        // The start makes its GL device before the window (Program.RunApplication): the recorder stands in for it until the window is closed.
        GlApi gl = AppStartup.GetThemeManager();
        AppStartup.SetThemeManager(gl ?? new GlCallRecorder());
        var services = WindowServices.ToDictionary(n => n, AppHost.FindService);
        ToolHostController toolHost = AppHost.GetToolHost();
        ILayerSource slicer = SceneState.GetSlicer();
        IStlSplitter splitter = AppStartup.GetDeviceMonitor();
        ErrorLogger logger = AppStartup.GetErrorLogger();
        Navigator keys = AppStartup.GetNavigator();
        CommandRouter router = AppStartup.GetCommandRouter();
        // The theme's defaults (its font draws the icons' labels), as MachineProfiles.ApplyProfile sets them behind the check.
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile());
        SceneState.SetSlicer(SceneState.GetPrintProfile().CreateLayerModel());
        SceneState.SetSettings(new FCore.code.PelleRia());
        SceneState.undoHistory ??= new ProfileRegistry();
        AppStartup.dialogFactory = new DefaultFactory();
        AppStartup.notifier = new ElementFactory();
        AppStartup.ownerThreadId = AppHost.UiThreadId = Environment.CurrentManagedThreadId;
        AppStartup.SetDeviceMonitor(new ItemPairCollector());
        AppStartup.SetErrorLogger(new DefaultErrorLogger());
        AppStartup.SetNavigator(new KeyConverter());
        // The platform services the start hands on (Program.RunApplication -> AppStartup.acly): the File menu lists the programs to export to through them.
        AppStartup.SetCommandRouter(new CommandRouter());
        // The window, its tool host and its panels subscribe to the message buses: the buses are put back as they were afterwards.
        var bus = (System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Generic.List<IdentifiedValue>>)typeof(EventBus)
            .GetField("subscribers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(EventBus.Instance());
        var busBefore = bus.ToDictionary(p => p.Key, p => p.Value.ToList());
        var sceneBus = (System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Generic.List<IdentifiedPayload>>)typeof(MessageBus)
            .GetField("HC_Dialogs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MessageBus.GetInstance());
        var sceneBusBefore = sceneBus.ToDictionary(p => p.Key, p => p.Value.ToList());
        FinalizerGate.Enter();
        try
        {
            AppStartup.SetMainWindow(new DocumentManager(AppStartup.dialogFactory.CreateTimer()));
            body(AppStartup.GetMainWindow());
        }
        finally
        {
            // A later test must not reach this closed window through the bus.
            foreach (var entry in bus) lock (entry.Value) { entry.Value.Clear(); if (busBefore.TryGetValue(entry.Key, out var kept)) entry.Value.AddRange(kept); }
            foreach (var entry in sceneBus) lock (entry.Value) { entry.Value.Clear(); if (sceneBusBefore.TryGetValue(entry.Key, out var kept)) entry.Value.AddRange(kept); }
            AppStartup.GetMainWindow()?.CloseActiveTool();
            AppStartup.GetMainWindow()?.DisposeWindow();
            AppStartup.SetMainWindow(null);
            foreach (var service in services) AppHost.Register(service.Key, service.Value);
            AppHost.SetToolHost(toolHost);
            SceneState.stlObjects.Clear();
            AppStartup.dialogFactory = dialogs;
            AppStartup.notifier = controls;
            AppStartup.ownerThreadId = owner;
            AppHost.UiThreadId = uiThread;
            AppStartup.SetDeviceMonitor(splitter);
            AppStartup.SetErrorLogger(logger);
            AppStartup.SetNavigator(keys);
            AppStartup.SetCommandRouter(router);
            SceneState.SetSlicer(slicer);
            SceneState.SetPrintProfile(profile);
            SceneState.SetSettings(settings);
            AppStartup.SetThemeManager(gl);
            FinalizerGate.Exit();
        }
    }

    internal static ObjectGroup SelectedCube(float[] min, float[] max)
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var group = new ObjectGroup("cube");
        group.GetMeshes().Add(mesh);
        group.ResetDisplay();
        group.Select(0u);
        SceneState.stlObjects.Add(group);
        return group;
    }

    [Fact]
    public void EveryIconOfBothFamiliesIsDrawnAtTheSizesTheProgramAsksFor() => WithMainWindow(window =>
    {
        var icons = IconCache.Cache;
        var bitmaps = TypeHelper.BitmapCache;
        IconCache.Cache = new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<SkiaSharp.SKBitmap>>();
        TypeHelper.BitmapCache = new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<SkiaSharp.SKBitmap>>();
        try
        {
            // TypeHelper draws a CanvasBase type itself and hands an IconDrawer type to IconCache; the sizes: 16, the default and the settings' icon size, the font's.
            var failed = from t in typeof(IconDrawer).Assembly.GetTypes().Where(t => !t.IsAbstract && (typeof(IconDrawer).IsAssignableFrom(t) || typeof(CanvasBase).IsAssignableFrom(t)))
                         from n in new[] { 16, 24, IconCache.GetIconSize(), TypeHelper.GetIconSize(), (int)ThemeConfig.FontSize }.Distinct()
                         let e = Record.Exception(() => Assert.Equal(n, TypeHelper.GetIcon(t, n).Width))
                         where e != null
                         select t.Name + " " + n + ": " + e.GetBaseException().GetType().Name + " " + e.GetBaseException().Message;
            Assert.Empty(failed.ToList());
        }
        finally
        {
            IconCache.Cache = icons;
            TypeHelper.BitmapCache = bitmaps;
        }
    });

    [Fact]
    public void TheMainWindowBehindTheKeyCheckHoldsItsThreeDView() => WithMainWindow(window =>
    {
        var view = Assert.IsType<GlView>(window.GetForm().History());
        Assert.Same(window.GetForm(), view.FindForm());
        // A scene change (the message the scene steps send) redraws the window's view.
        Assert.Null(Record.Exception(() => EventBus.GetRegistry().Register(new ChangedMessage())));
    });

    [Fact]
    public void CopyPasteAndDeleteWorkOnTheSelection() => WithMainWindow(window =>
    {
        SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        new CopyToClipboardCommand().RaiseChanged();
        new PasteCommand().RaiseChanged();
        Assert.Equal(2, SceneState.stlObjects.Count);
        ObjectGroup copy = SceneState.stlObjects[1];
        Assert.Equal(new[] { 11f, 0f, 0f, 21f, 20f, 30f }, SceneJobTests.Box(copy));
        // Each paste until the next copy goes one step further.
        new PasteCommand().RaiseChanged();
        ObjectGroup second = SceneState.stlObjects[2];
        Assert.Equal(new[] { 22f, 0f, 0f, 32f, 20f, 30f }, SceneJobTests.Box(second));
        new DeleteCommand().RaiseChanged();
        Assert.Equal(new[] { copy, second }, SceneState.stlObjects);
    });

    [Fact]
    public void MirrorToolAddsAMirroredCopyBesideTheSelectedCube() => WithMainWindow(window =>
    {
        ObjectGroup cube = SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        new MirrorCommand().RaiseChanged();
        var tool = Assert.IsType<MirrorTool>(window.GetActiveTool());
        // X is ticked by default; the copy box is ticked as a click would.
        PrinterJobTests.Controls((System.Windows.Forms.Control)tool.Owner).OfType<CheckBoxItem>().Single(b => b.GetLabel() == EncodedStringTable.LookupString(-2032615122)).SetChecked(true);
        tool.TriggerSecondaryAction();
        Assert.Equal(2, SceneState.stlObjects.Count);
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, SceneJobTests.Box(cube));
        Assert.Equal(new[] { 10f, 0f, 0f, 20f, 20f, 30f }, SceneJobTests.Box(SceneState.stlObjects[1]));
        // The corner at the origin lands on the far side of the copy: mirrored, not only moved.
        Assert.Equal(20f, SceneState.stlObjects[1].GetMeshes()[0].GetTransformedVertex(0).X, 3);
    });

    [Fact]
    public void ArrayCopyToolAddsTheCopyOneSpacingBeside() => WithMainWindow(window =>
    {
        SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        new ArrayCopyTool().RaiseChanged();
        // Two copies in a row, 3 mm apart: the panel's defaults.
        Assert.IsType<ZalvaRa.NestingPanel>(window.GetActiveTool()).TriggerSecondaryAction();
        Assert.Equal(2, SceneState.stlObjects.Count);
        Assert.Equal(new[] { 13f, 0f, 0f, 23f, 20f, 30f }, SceneJobTests.Box(SceneState.stlObjects[1]));
    });

    [Fact]
    public void DeleteKeepsAPartWhoseMeshesAreOnlyPartlySelected() => WithMainWindow(window =>
    {
        ObjectGroup cube = SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        cube.GetMeshes().Add(new MeshModel(SkiaSharp.SKColors.Gray));
        new DeleteCommand().RaiseChanged();
        Assert.Same(cube, Assert.Single(SceneState.stlObjects));
    });

    [Fact]
    public void ThePartListPanelOfTheStartListsTheLoadedParts() => WithMainWindow(window =>
    {
        // ToolHostController.CreatePanels: the part list over a scene node from AppHost.NodeFactory.
        var node = (System.Windows.Forms.Control)AppHost.NodeFactory.CreateNode("parts", true);
        var panel = new ObjectTreePanel((ISceneNode)node);
        var part = new RenderContext("cube");
        AppSettings.ListFStl.Add(part);
        try
        {
            panel.RequestRebuild();
            // A second rebuild updates the part's entry, it adds none.
            panel.RequestRebuild();
            var entry = Assert.IsType<StlTreeNode>(Assert.Single(PrinterJobTests.Controls(node).OfType<TreeListPanel>().Single().Nodes));
            Assert.Equal(part.Id, entry.FObjectId);
        }
        finally
        {
            AppSettings.ListFStl.Remove(part);
            panel.Dispose();
        }
    });

    // The window shown as Program.RunApplication shows it, in window mode, with the registered commands and the sample machine (the
    // GL recorder stands in for the driver); all is put back after.
    // startBoxes: the captions of the message boxes the window's start shows (answered OK), none by default.
    internal static void WithShownWindow(Action<DocumentManager, System.Windows.Forms.Form> body, params string[] startBoxes) => WithMainWindow(window =>
    {
        AppController controller = AppStartup.GetAppController();
        Action restoreGroups = ViewJobTests.SaveCommandGroups();
        bool console = AppStartup.consoleMode;
        FCore.pelleria.Machine machineBefore = SceneState.GetMachine();
        GlApi gl = AppStartup.GetThemeManager();
        object log = AppHost.FindService("log");
        // Program.RunApplication's handler would take what the window's load throws: here it fails the test.
        Exception loadError = null;
        System.Threading.ThreadExceptionEventHandler onError = (s, e) => loadError = e.Exception;
        System.Windows.Forms.Application.ThreadException += onError;
        CameraModeKind style = SceneState.cameraMode;
        AppStartup.consoleMode = false;
        AppStartup.SetThemeManager(new GlCallRecorder());
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        // The window's machine is the one the start loads (a test may have left another selected).
        AppSettings.SetSelectedMachine(null);
        // Held again once the licence's machine fingerprint (a shell command) has ended.
        FinalizerGate.Enter();
        try
        {
            CommandRegistry.RegisterCommands();
            // The start's first run, on settings with no machine: the welcome list of machines, closed with none picked; the question
            // whether to exit without one, no (the sample machine is added); the page that asks for the machine and profile, closed.
            var dialogs = new System.Collections.Generic.List<string>();
            string[] boxes = LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.No, () => PrinterJobTests.Modal(AppStartup.LoadMachineSettings, (tick, buttons, dialog) =>
            {
                if (dialog.GetType().DeclaringType == typeof(System.Windows.Forms.MessageBox)) return false;
                dialogs.Add(dialog.Text);
                return true;
            }));
            Assert.Equal(new[] { LocalizedStrings.MachineListTitle(), LocalizedStrings.rhp() }, dialogs);
            Assert.Equal(new[] { LocalizedStrings.NoMachineExitCaption() }, boxes);
            var form = (System.Windows.Forms.Form)(object)window.GetForm();
            // A draw style the start-up command replaces.
            SceneState.cameraMode = CameraModeKind.Filler;
            Assert.Equal(startBoxes, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, form.Show));
            Assert.Null(loadError);
            body(window, form);
        }
        finally
        {
            System.Windows.Forms.Application.ThreadException -= onError;
            SceneState.cameraMode = style;
            AppStartup.consoleMode = console;
            SceneState.SetMachine(machineBefore);
            AppSettings.SetSelectedMachine(null);
            AppStartup.SetThemeManager(gl);
            AppHost.Register(log, "log");
            AppStartup.SetAppController(controller);
            restoreGroups();
            FinalizerGate.Exit();
        }
    });

    [Fact]
    public void TheShownWindowListsTheSampleMachineInItsPanel() => WithShownWindow((window, form) =>
    {
        // The first start-up command (ShadedViewCommand) ran: it ended the tool and set its draw style.
        Assert.Equal(CameraModeKind.Shaded, SceneState.cameraMode);
        // The scene layer's view sits in the window and set itself up (shaders, buffers) through the GL draw sink.
        Assert.True(window.SceneView.IsInitialized());
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        var machineList = PrinterJobTests.Controls(form).OfType<ObjectComboBox<FCore.pelleria.Machine>>().Single();
        Assert.Equal(new object[] { machine }, machineList.Items.Cast<object>());
        Assert.Same(machine, machineList.SelectedItem);
        var printList = PrinterJobTests.Controls(form).OfType<ObjectComboBox<FCore.pelleria.PrintProfile>>().First();
        Assert.Equal(machine.printprofiles.OrderBy(p => p.PName), printList.Items.Cast<FCore.pelleria.PrintProfile>().OrderBy(p => p.PName));
        Assert.Same(SceneState.GetPrintProfile(), printList.SelectedItem);
        // The scene layer's command groups hold the commands of their toolbar category (File the new document, Move the mirror).
        var groups = new[] { AppHost.lnc, AppHost.lnw, AppHost.lpy, AppHost.lqr, AppHost.lss, AppHost.ltc, AppHost.ltx, AppHost.lry };
        Assert.Equal(groups, AppHost.CommandGroups);
        Assert.Contains(AppHost.lnc.GetCommands(), e => e is NewDocumentCommand);
        Assert.Contains(AppHost.lry.GetCommands(), e => e is MirrorCommand);
        // The support mode command starts the selection tool: the groups are off, save, undo and deselect all stay on.
        AppHost.FindCommand(nameof(SupportModeTool)).RaiseChanged();
        Assert.IsType<SelectionTool>(SceneState.activeMode);
        Assert.All(groups.SelectMany(g => g.GetCommands()).Except(new[] { AppHost.lnr, AppHost.lof, (ElementBase2)AppHost.log }), e => Assert.False(e.IsEnabled()));
        Assert.True(AppHost.lnr.IsEnabled() && AppHost.lof.IsEnabled());
        // The start-up view command ends the tool: all are on again.
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.All(groups.SelectMany(g => g.GetCommands()), e => Assert.True(e.IsEnabled()));
        ObjectGroup cube = SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        // The scene layer's deselect-all command, its service for it.
        ((ElementBase2)AppHost.log).RaiseChanged();
        Assert.False(cube.IsSelected());
    });

    [Fact]
    public void TheShownWindowsTopToolbarsCarryTheCommandsButtonsWithTheirIconsAndPointingAtOneShowsItsTooltip() => WithShownWindow((window, form) =>
    {
        // The default setting: the toolbars are strips on top, of the registered commands' buttons drawn with their icons.
        Assert.False(SceneState.GetSettings().ToolBarOnLeft);
        var strips = PrinterJobTests.Controls(form).OfType<System.Windows.Forms.ToolStripContainer>().Single().TopToolStripPanel.Controls.OfType<System.Windows.Forms.ToolStrip>().ToList();
        var buttons = strips.SelectMany(t => t.Items.OfType<System.Windows.Forms.ToolStripButton>()).ToList();
        Assert.NotEmpty(strips);
        Assert.All(strips, t => Assert.NotEmpty(t.Items));
        // Each button is tagged with its command's id.
        Assert.All(buttons, b => Assert.True(CommandRegistry.FindCommandById(b.Tag as string) != null && b.Image != null));
        // Pointing at a button: its strip shows the button's tooltip after the delay.
        Exception error = null;
        System.Threading.ThreadExceptionEventHandler onError = (s, e) => error = e.Exception;
        System.Windows.Forms.Application.ThreadException += onError;
        try
        {
            System.Windows.Forms.ToolStripButton button = buttons.First(b => !string.IsNullOrEmpty(b.ToolTipText));
            typeof(System.Windows.Forms.Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(button.Owner, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, button.Bounds.X + 1, button.Bounds.Y + 1, 0) });
            for (var until = DateTime.Now.AddSeconds(2); DateTime.Now < until; System.Threading.Thread.Sleep(10)) System.Windows.Forms.Application.DoEvents();
        }
        finally
        {
            System.Windows.Forms.Application.ThreadException -= onError;
        }
        Assert.Null(error);
    });

    [Fact]
    public void TheConfigurationDialogListsItsPagesAndAChangedValueReachesTheSettings() => WithShownWindow((window, form) =>
    {
        string home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-config-" + Guid.NewGuid().ToString("N")), before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        string[] pages = null, groups = null;
        // The dialog is modal: a timer does what the user does in it, then presses OK.
        var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (o, e) =>
        {
            user.Stop();
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<DirectoryStore>().Single();
            // OK is pressed even when a step fails, so the dialog never stays open.
            try
            {
                var tree = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().Single();
                pages = tree.Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Name).ToArray();
                tree.SelectedNode = tree.Nodes.Find(nameof(ToolbarSettingsPage), true).Single();
                groups = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().Last().Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Name).ToArray();
                // The backup page: auto save ticked.
                tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(-2032473983), true).Single();
                PrinterJobTests.Controls(dialog).OfType<CheckBoxItem>().Single(c => c.Name.EndsWith(nameof(FCore.code.PelleRia.AutoSave))).Checked = true;
            }
            finally
            {
                dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        };
        user.Start();
        try
        {
            Assert.False(SceneState.GetSettings().AutoSave);
            CommandRegistry.ConfigurationPanelCommand.RaiseChanged();
            Assert.True(SceneState.GetSettings().AutoSave);
            Assert.True(SettingsManager.LoadSettings(AppStartup.GetDataFolder() + System.IO.Path.DirectorySeparatorChar + "_settings.dat").AutoSave);
            // Under General: Interaction (two), Toolbars, Workflows, Visualisation, Import, Export, Supporting, Slicing, Graphics, Backup,
            // Diagnostics (no sprue page without the licence); the toolbar page lists the scene layer's command groups.
            Assert.Equal(12, pages.Length);
            Assert.Equal(AppHost.CommandGroups.Select(g => g.GetNameKey()), groups);
        }
        finally
        {
            user.Dispose();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in System.IO.Directory.GetDirectories(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(home) + "*"))
                System.IO.Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void AKeyPressedInTheViewRunsTheCommandWithThatShortcut() => WithShownWindow((window, form) =>
    {
        SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        // Delete is the delete command's shortcut: the window hands the key to the tool host, which runs the command while the view has the focus.
        Assert.Equal(FCore.fservices.KeyService.FKey.Delete, CommandRegistry.EditCommand5.Shortcut());
        form.Activate();
        ((System.Windows.Forms.Control)window.GetForm().History()).Focus();
        var key = System.Windows.Forms.Message.Create(form.Handle, 0x100, (IntPtr)System.Windows.Forms.Keys.Delete, IntPtr.Zero);
        form.PreProcessMessage(ref key);
        Assert.Empty(SceneState.stlObjects);
    });

    [Fact]
    public void JobAndSlicePropertiesShowTheSelectedReadBackJob() => WithShownWindow((window, form) =>
    {
        // A 20-layer, 100 x 80 px PWS job of a 20 mm cube from the scene layer's writer, read back as the import job command reads it.
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m") { SliceFormatId = FCore.pelleria.SliceFormat.PWS, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f };
        SceneState.SetMachine(machine);
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "props-" + Guid.NewGuid().ToString("N"));
        var layers = SliceJobTests.SliceCube(20f, 1000);
        PrintJob written = PrintJob.CreateForFormat(path, machine, SceneState.GetPrintProfile(), null, layers.Count, 0f);
        written.ApplySlices(layers);
        written.LayerCount = written.Slices.Count;
        written.ProcessSlices(new System.Collections.Generic.List<TimedOperation>(), new System.Collections.Generic.List<ReportCollector> { new LayerReport() }, false, () => false);
        written.Export(() => false);
        // The writer's file name ends in an extension from the hidden strings: the file is read under the format's .GetIndices name.
        System.IO.File.Move(written.Path, path += ".pws");
        DataOptions job = null;
        new BackgroundLoadJob((failed, result, message) => job ??= (DataOptions)result, (m, c, t, d) => { }, path, false).Run(true);
        AppSettings.SupportObjects.Add(job);
        try
        {
            // The job node's click selects the job; each command shows it in its panel in the tool host.
            job.SetLayerIndex(0u);
            new JobPropertiesCommand().RaiseChanged(EventArgs.Empty);
            var panel = Assert.IsType<SelectedItemPanel>(AppHost.GetToolHost().PeekActiveTool());
            // Run again while its panel is open, the command keeps that panel.
            new JobPropertiesCommand().RaiseChanged(EventArgs.Empty);
            Assert.Same(panel, AppHost.GetToolHost().PeekActiveTool());
            Assert.Same(job, PrinterJobTests.Controls(form).OfType<CustomPropertyGrid>().Single(g => g.SelectedObject != null).SelectedObject);
            Assert.Equal(20, job.SliceCount);
            new ShowSliceProperties().RaiseChanged(EventArgs.Empty);
            var metrics = Assert.IsType<SliceMetrics>(PrinterJobTests.Controls(form).OfType<ObjectPropertyGrid>().Single(g => g.SelectedObject != null).SelectedObject);
            Assert.Equal(new[] { 100, 80, 20 }, new[] { metrics.WidthPixels, metrics.HeightPixels, metrics.LayerNumber });
        }
        finally
        {
            AppSettings.SupportObjects.Remove(job);
            System.IO.File.Delete(path);
        }
    });

    [Fact]
    public void WireframeAndShadedCommandsEndTheToolAndSetTheStyleTheMeshesDrawBy() => WithShownWindow((window, form) =>
    {
        MeshModel mesh = SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f }).GetMeshes()[0];
        AppHost.FindCommand(nameof(SupportModeTool)).RaiseChanged();
        AppHost.FindCommand(nameof(WireframeView)).RaiseChanged();
        // The meshes hand SceneState.cameraMode to the shader and draw blended in the wireframe style.
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.Equal(CameraModeKind.Default, SceneState.cameraMode);
        Assert.True(mesh.NeedsBlending());
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.Equal(CameraModeKind.Shaded, SceneState.cameraMode);
        Assert.False(mesh.NeedsBlending());
    });

    [Fact]
    public void ShellCopyOfSupportsStartsItsToolAndEditorAndAViewCommandEndsThem() => WithShownWindow((window, form) =>
    {
        SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        ElementBase2 command = AppHost.FindCommand(nameof(ZalvaRa.SupportShellCopyCommand));
        command.RaiseChanged();
        Assert.IsType<ActionToggle>(SceneState.activeMode);
        Assert.IsType<SupportEditor>(window.GetActiveTool());
        Assert.True(command.IsReadOnly());
        // Ending the tool (SceneState.ResetTool) runs its close action and closes the editor.
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.False(command.IsReadOnly());
        Assert.Null(window.GetActiveTool());
    });

    [Fact]
    public void AWorkflowStartedInTheShownWindowHidesTheToolbarsAndShowsItsStepsAndTheStepsCommands() => WithShownWindow((window, form) =>
    {
        var flow = new FCore.pelleria.workflow.FWorkFlow("flow", false);
        flow.Steps.Add(new FCore.pelleria.FWorkFlowStep("a"));
        flow.Steps.Add(new FCore.pelleria.FWorkFlowStep("b"));
        flow.Steps[1].CommandsIds.Add(CommandRegistry.SaveCommand.Name());
        Container view = AppHost.GetToolHost().workspace;
        var toolbars = PrinterJobTests.Controls(form).OfType<System.Windows.Forms.ToolStripContainer>().Single().TopToolStripPanel;
        try
        {
            // AppSettings' workflow steps reach the window (AppHost.GetMainWindow, the tool host) and its view (Toolbar).
            AppSettings.SetActiveWorkflow(flow);
            Assert.False(toolbars.Visible);
            Assert.IsType<BarGroup>(view.GetPanels()[0]);
            Assert.Same(flow.Steps[0], AppSettings.ActiveWorkflowStep);
            AppSettings.SelectWorkflowStepByIndex(1);
            Assert.Equal(ResourceStrings.GetString(1582393495), Assert.IsType<SelectableItemPanel>(view.GetPanels()[1]).GetLabel());
            AppSettings.SetActiveWorkflow(null);
            Assert.True(toolbars.Visible);
            Assert.DoesNotContain(view.GetPanels(), p => p is BarGroup);
        }
        finally
        {
            AppSettings.SetActiveWorkflow(null);
        }
    });
}
