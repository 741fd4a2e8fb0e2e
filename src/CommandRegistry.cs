/*
 * Builds the application's command objects and sorts them into named groups that feed toolbars,
 * menus, shortcut lookup and the host's service registry. RegisterCommands must run first: it
 * creates each command into a static field, fills each ToolbarSettings group in display order,
 * appends the groups to CommandGroups, registers some commands with AppHost under service names,
 * and ends by calling EnsureToolbars to seed the saved toolbar layout. ApplyLicenseFilters and
 * ApplyVisibilityRules then prune groups or hide commands by licence, white label and theme lists,
 * working on the same static fields. CollectAllCommands flattens whichever groups remain, and
 * FindCommandById, ReportNewCommands, EnsureToolbars and ShortcutCommands all search that
 * flattened list, so taking a group out makes its commands unreachable to them. The read-only
 * properties at the end return the fields as they are at the moment they are read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static partial class CommandRegistry
{
    /// <summary>
    /// Each command field stays null until RegisterCommands assigns it. A field keeps its instance
    /// even after ApplyLicenseFilters takes the command off its group, so code holding the field or
    /// an alias still reaches it.
    /// </summary>
    public static NewDocumentCommand2 FileCommand1;
    public static OpenFileCommand FileCommand2;
    public static ImportFileCommand FileCommand3;
    public static ImportCommand FileCommand4;
    public static RecentFilesTool RecentFilesTool;
    public static ReplaceFileCommand FileCommand5;
    public static ImportThinSupportsCommand ImportThinSupportsCommand;
    public static BatchProcessorView BatchProcessorView;
    public static ExportSelectedCommand FileCommand6;
    public static ExportToProgramCommand FileCommand7;
    public static SaveCommand2 FileCommand8;
    public static SaveAsTool FileCommand9;
    public static TopViewExporter FileCommand10;
    public static ExitCommand FileCommand11;
    public static ConfigurationPanelCommand ConfigurationPanelCommand;
    public static ExportConfigurationCommand FileCommand12;
    public static ImportConfigurationCommand FileCommand13;
    public static ResetConfigurationCommand ResetConfigurationCommand;
    public static UndoCommand EditCommand1;
    public static RedoCommand RedoCommand;
    public static CopyToClipboardCommand EditCommand2;
    public static PasteCommand EditCommand3;
    public static PasteLinkedCopiesCommand EditCommand4;
    public static DeleteCommand EditCommand5;
    public static DeleteSupportCommand2 EditCommand6;
    public static SelectAllCommand EditCommand7;
    public static DeselectAllCommand2 EditCommand8;
    public static FocusCommand2 EditCommand9;
    public static SupportEditTool SupportEditTool;
    public static DeleteDirectPartCommand EditCommand10;
    public static PanelView PanelView;
    public static SelectionController SelectionController;
    public static ToggleViewCommand ViewCommand1;
    public static ToolCommand ViewCommand2;
    public static ViewModeCommand ViewCommand3;
    public static ToolSelectCommand ViewCommand4;
    public static DocumentCommand ViewCommand5;
    public static PlaneListCommand ViewCommand6;
    public static DefaultView ViewCommand7;
    public static SwitchToTopView ViewCommand8;
    public static SwitchToBottomViewCommand ViewCommand9;
    public static ViewLeftCommand ViewCommand10;
    public static RightViewSwitch ViewCommand11;
    public static FrontViewCommand ViewCommand12;
    public static IsometricViewCommand ViewCommand13;
    public static PerspectiveViewCommand ViewCommand14;
    public static ShadedViewCommand ViewCommand16;
    public static WireframeView ViewCommand17;
    public static FilledFrameTool ViewCommand18;
    public static TransparentViewMode TransparentViewMode;
    public static NormalViewMode ViewCommand19;
    public static PointViewModeCommand ViewCommand20;
    public static SupportViewCommand ViewCommand21;
    public static IntersectionViewCommand ViewCommand22;
    public static CrossSectionToggleTool ViewCommand15;
    public static GridSnapItem ViewCommand24;
    public static PixelSnapToggle ViewCommand23;
    public static LiveSupportCommand ViewCommand25;
    public static ToggleCollisionDetection ViewCommand26;
    public static CriticalSurfacePreview ViewCommand27;
    public static MinimaViewToggle MinimaViewToggle;
    public static ShowCupsToggle ShowCupsToggle;
    public static IslandsViewCommand IslandsViewCommand;
    public static LargeCrossSectionCheck ViewCommand28;
    public static ExactSupportCollisionToggle ExactSupportCollisionToggle;
    public static LiveIntersectionCommand ViewCommand29;
    public static PixelGridCommand PixelGridCommand;
    public static ShallowSliceCommand ViewCommand30;
    public static PrintabilityCommand PrintabilityCommand;
    public static ScaleHeightButton PositionCommand1;
    public static MoveToHeightCommand PositionCommand2;
    public static MoveToHeightButton PositionCommand3;
    public static FloorSwitchTool PositionCommand4;
    public static GenerateFloorCommand PositionCommand5;
    public static OrientToFaceTool2 PositionCommand6;
    public static OrientFaceCommand OrientFaceCommand;
    public static PixelAlignCommand PositionCommand7;
    public static AlignFacesCommand PositionCommand8;
    public static AlignFaceCommand AlignFaceCommand;
    public static ArrayCopyCommand PositionCommand9;
    public static OrientationCommand PositionCommand10;
    public static NestPartsCommand NestPartsCommand;
    public static ScaleCommand PositionCommand11;
    public static TransformCommand PositionCommand12;
    public static MirrorTool2 PositionCommand13;
    public static ToolbarCommand PositionCommand14;
    public static OrientToPlaneCommand2 PositionCommand15;
    public static SupportCommand2 SupportCommand2;
    public static TreeSupportTool SupportTool1;
    public static BasicSupport BasicSupport;
    public static SupportTool2 SupportTool2;
    public static SupportLatticeTool SupportTool3;
    public static InternalSupportTool2 SupportTool4;
    public static InternalTreeSupport SupportTool5;
    public static InternalPropSupport SupportTool6;
    public static GenerateSupportCommand GenerateSupportCommand;
    public static BasePlateSupport2 SupportTool7;
    public static SupportArrayCommand SupportTool8;
    public static SupportConnectorCommand2 SupportConnectorCommand;
    public static SupportRegionCommand SupportTool9;
    public static OpenDialogCommand DebugCommand1;
    public static AttachmentTool SupportTool10;
    public static SectionLayerTool SupportTool11;
    public static PlatformClosureSupport SupportTool16;
    public static SupportFeetConnectorCommand SupportFeetConnectorCommand;
    public static DeleteSupportsCommand2 SupportTool12;
    public static MirrorSupportsCommand SupportTool13;
    public static CopySupportsCommand CopySupportsCommand;
    public static CrossSupport2 SupportTool14;
    public static ToolRegistration ToolRegistration;
    public static PowerLatticeCommand PowerLatticeCommand;
    public static NoSupportZoneCommand NoSupportZoneCommand;
    public static BaseConnectorTool SupportTool15;
    public static SplitSliceCurvesCommand SplitSliceCurvesCommand;
    public static JoinSliceCurvesCommand3 JoinSliceCurvesCommand;
    public static SliceCurvesToMeshCommand2 SliceCurveCommand1;
    public static CompactSliceCurvesCommand SliceCurveCommand2;
    public static JoinSliceCurvesCommand2 SliceCurveCommand3;
    public static SliceCommand ExportCommand1;
    public static ExternalProgramRunner ExportCommand4;
    public static NanoDlpUploadTool ExportCommand2;
    public static UdpUploadCommand UdpUploadCommand;
    public static HttpUploadTool ExportCommand3;
    public static StlLinkExporter StlLinkExporter;
    public static PrintChecksTool PrintChecksTool;
    public static ExportCommand5 ExportCommand5;
    public static ExportCommand6 ExportCommand6;
    public static DeviceConnectorCommand ExportCommand7;
    public static HelpGenerator HelpGenerator;
    public static OpenLinkCommand HelpCommand1;
    public static LicenseActivationForm LicenseActivationForm;
    public static OpenPanelCommand HelpCommand3;
    public static DiagnosticsCommand DiagnosticsCommand;
    public static MagicsHelpCommand MagicsHelpCommand;
    public static LicenseActivationCommand HelpCommand4;
    public static VersionCommand HelpCommand2;
    public static ProfileSettingsPage SprueCommand1;
    public static SprueSettingsPage SprueCommand2;
    public static SprueBarCommand2 SprueCommand3;
    public static SprueRingTool SprueCommand4;
    public static SprueSupport SprueCommand5;
    public static ReservoirSettingsPage SprueCommand6;
    public static SprueSettingsCommand SprueCommand7;
    public static MultiSettingsCommand2 SprueCommand8;
    public static AuxiliaryCommand AuxiliaryCommand;
    public static MeshDiagnosisCommand MeshCommand1;
    public static MeshRepairTool MeshCommand2;
    public static JoinSupportMeshCommand JoinSupportMeshCommand;
    public static JoinSupportsCommand2 MeshCommand3;
    public static DrainageHoleTool DrainageHoleTool;
    public static HoleTool MeshCommand4;
    public static InfillTool MeshCommand5;
    public static ZBleedCompensationCommand MeshCommand6;
    public static HollowingCommand MeshCommand7;
    public static PlanarHoleFillCommand MeshCommand8;
    public static PlaneCutCommand2 MeshCommand9;
    public static JoinMeshCommand MeshCommand10;
    public static JoinDisjointMeshCommand2 MeshCommand11;
    public static ReduceMeshTool MeshCommand12;
    public static ShrinkWrapTool MeshCommand13;
    public static ExtrudeHolesCommand2 MeshCommand14;
    public static RemoveFacesCommand RemoveFacesCommand;
    public static MeshCommand15 MeshCommand15;
    public static MeshSmoothCommand MeshCommand16;
    public static AddTextCommand AddTextCommand;
    public static ImportJob2 JobCommand1;
    public static ImportJobFolderCommand ImportJobFolderCommand;
    public static JobPropertiesCommand JobCommand2;
    public static ShowSliceProperties JobCommand3;
    public static DiagnoseJobCommand DiagnoseJobCommand;
    public static JobExportCommand JobCommand4;
    public static ListMachinesCommand ExtraCommand1;
    public static MachineInfoCommand ExtraCommand3;
    public static SwitchMachineCommand ExtraCommand4;
    public static RemoveMachineCommand ExtraCommand5;
    public static MachineSaveCommand ExtraCommand6;
    public static MachineListCommand ExtraCommand2;
    public static ListProfilesCommand ExtraCommand7;
    public static PrintProfileCommand2 ExtraCommand8;
    public static SupportProfileCommand2 ExtraCommand9;
    public static ProfileInfoCommand ExtraCommand10;
    public static ReportCommand ReportCommand;
    public static SupportInfoCommand ExtraCommand11;
    public static ItemReportTool ExtraCommand13;
    public static SettingCommand ExtraCommand12;
    public static AddMachineCommand AddMachineCommand;
    public static SelectionLogCommand ExtraCommand14;
    public static ExportCommand ExtraCommand15;
    public static HelpCommand ExtraCommand16;
    public static SendPlayerInfoCommand ExtraCommand17;
    public static LaunchCommand FileCommand14;
    public static AxtraErpLauncher FileCommand15;

    /// <summary>
    /// Each group's title is a resource string looked up once, when the class's static fields
    /// initialise. The three flags are passed to ToolbarSettings as they stand, and EnsureToolbars
    /// reads them back through GetShowInToolbar and GetShowInMenu. Every group starts empty, and
    /// RegisterCommands fills its item list.
    /// </summary>
    public static ToolbarSettings FileToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528346), true, true, false);
    public static ToolbarSettings EditToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528335), true, true, true);
    public static ToolbarSettings ViewToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528320), true, true, true);
    public static ToolbarSettings PositionToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528373), true, true, true);
    public static ToolbarSettings SupportToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528366), true, true, true);
    public static ToolbarSettings SliceCurvesToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528287), true, true, true);
    public static ToolbarSettings ExportToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528265), true, true, true);
    public static ToolbarSettings HelpToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528317), true, false, false);
    public static ToolbarSettings SprueToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528310), true, false, true);
    public static ToolbarSettings MeshToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528293), true, true, true);
    public static ToolbarSettings JobToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528478), true, false, true);
    public static ToolbarSettings ExtraToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528462), false, false, false);
    /// <summary>
    /// DebugToolbar is filled on every run, but it joins CommandGroups only when a debugger is
    /// attached.
    /// </summary>
    public static ToolbarSettings DebugToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528508), true, true, true);

    /// <summary>
    /// Holds the groups in the order RegisterCommands adds them: Extra, File, Edit, View, Position,
    /// Mesh, Support, Sprue, Slice curves, Export, Job, Help, and Debug when a debugger is
    /// attached. That order is the search order of CollectAllCommands. FindCommandById and the
    /// per-type AppHost element pass therefore pick the earliest group's instance.
    /// ApplyLicenseFilters can remove Sprue and Slice curves from this list.
    /// </summary>
    public static List<ToolbarSettings> CommandGroups = new List<ToolbarSettings>();

    /// <summary>
    /// Null unless other code assigns it. While it is null, RaiseCommandsChanged does nothing.
    /// </summary>
    public static CommandBase CommandsChangedCommand = null;

    /// <summary>
    /// Returns a new list on each call, joining the items of the groups currently in CommandGroups
    /// in group order. An instance placed in two groups appears twice. With a debugger attached,
    /// DebugToolbar repeats SupportFeetConnectorCommand, SupportTool12, MeshCommand12 and
    /// MeshCommand13. Commands that sit in no current group are absent, and an empty CommandGroups
    /// gives an empty list.
    /// </summary>
    public static List<CommandBase> CollectAllCommands()
    {
        List<CommandBase> commands = new List<CommandBase>();
        foreach (ToolbarSettings group in CommandGroups)
        {
            commands.AddRange(group.GetItems());
        }
        return commands;
    }

    /// <summary>
    /// Creates every command and wires up the groups. It appends to the groups' lists and to
    /// CommandGroups without clearing them, so it expects to run once on the fresh lists. Within
    /// each block a command is constructed before it is added to a list or registered with AppHost,
    /// because both of those take the field's value at that moment.
    /// </summary>
    public static void RegisterCommands()
    {
        // The Extra group is built and added first, so it is the first group CollectAllCommands
        // walks. ReportNewCommands treats its items as already known.
        ExtraCommand1 = new ListMachinesCommand();
        ExtraCommand2 = new MachineListCommand();
        ExtraCommand3 = new MachineInfoCommand();
        ExtraCommand4 = new SwitchMachineCommand();
        ExtraCommand5 = new RemoveMachineCommand();
        ExtraCommand6 = new MachineSaveCommand();
        ExtraCommand7 = new ListProfilesCommand();
        ExtraCommand8 = new PrintProfileCommand2();
        ExtraCommand9 = new SupportProfileCommand2();
        ExtraCommand10 = new ProfileInfoCommand();
        ReportCommand = new ReportCommand();
        ExtraCommand11 = new SupportInfoCommand();
        ExtraCommand12 = new SettingCommand();
        ExtraCommand13 = new ItemReportTool();
        AddMachineCommand = new AddMachineCommand();
        ExtraCommand14 = new SelectionLogCommand();
        ExtraCommand15 = new ExportCommand();
        ExtraCommand16 = new HelpCommand();
        ExtraCommand17 = new SendPlayerInfoCommand();
        // Display order follows this list, not the creation order above; for example,
        // ExtraCommand13 comes before ExtraCommand12 here.
        ExtraToolbar.GetItems().AddRange(new List<CommandBase>
        {
            ExtraCommand1, ExtraCommand2, ExtraCommand3, ExtraCommand4, ExtraCommand5, ExtraCommand6, ExtraCommand7,
            ExtraCommand8, ExtraCommand9, ExtraCommand10, ReportCommand, ExtraCommand11, ExtraCommand13, ExtraCommand12,
            AddMachineCommand, ExtraCommand14, ExtraCommand15, ExtraCommand16, ExtraCommand17
        });
        CommandGroups.Add(ExtraToolbar);

        FileCommand1 = new NewDocumentCommand2();
        FileCommand2 = new OpenFileCommand();
        // The advanced import (ImportCommand) opens its files through the service "Importer" (ShowImport).
        AppHost.Register(FileCommand2, "Importer");
        FileCommand3 = new ImportFileCommand();
        // FileCommand4 is the ImportCommand instance. Outside the licence case that keeps it,
        // ApplyLicenseFilters later takes it off the File group.
        FileCommand4 = new ImportCommand();
        FileCommand5 = new ReplaceFileCommand();
        // The scene layer's importers read the ids of the parts to replace from the service "lnj" (ImportOperation.ReplaceWithExisting).
        AppHost.Register(FileCommand5, "lnj");
        RecentFilesTool = new RecentFilesTool();
        ImportThinSupportsCommand = new ImportThinSupportsCommand();
        BatchProcessorView = new BatchProcessorView();
        FileCommand6 = new ExportSelectedCommand();
        FileCommand7 = new ExportToProgramCommand();
        FileCommand8 = new SaveCommand2();
        FileCommand9 = new SaveAsTool();
        FileCommand10 = new TopViewExporter();
        // The top-view renderer whose pictures the print job's preview/view files, the model export's thumbnails and the slice session's job preview are.
        AppHost.Register(FileCommand10, "Renderer", "ImageUtils");
        FileCommand11 = new ExitCommand();
        ConfigurationPanelCommand = new ConfigurationPanelCommand();
        // The configuration panel the scene layer's print setup, machine pages and update notice open at a tab (ShowConfigurationPanel, ShowConfigurationPanel).
        AppHost.Register(ConfigurationPanelCommand, "lns", "PanelCommand");
        FileCommand12 = new ExportConfigurationCommand();
        FileCommand13 = new ImportConfigurationCommand();
        ResetConfigurationCommand = new ResetConfigurationCommand();
        FileCommand14 = new LaunchCommand();
        FileCommand15 = new AxtraErpLauncher();
        // FileCommand11 is created before the configuration commands but is placed last in the
        // File list. FileCommand14 and FileCommand15 are created for every label, but each joins
        // the list only under its label check below.
        FileToolbar.GetItems().AddRange(new List<CommandBase>
        {
            FileCommand1, FileCommand2, FileCommand3, FileCommand4, RecentFilesTool, FileCommand5, ImportThinSupportsCommand,
            BatchProcessorView, FileCommand6, FileCommand7, FileCommand8, FileCommand9, FileCommand10, ConfigurationPanelCommand,
            FileCommand12, FileCommand13, ResetConfigurationCommand, FileCommand11
        });
        // Insert(7, ...) puts FileCommand14 between ImportThinSupportsCommand (index 6) and
        // BatchProcessorView, which moves to index 8. Index 7 counts positions in the list as it
        // was just built.
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.DordaNor)
        {
            FileToolbar.GetItems().Insert(7, FileCommand14);
        }
        // Insert(4, ...) puts FileCommand15 right after FileCommand4 and before RecentFilesTool.
        // The two checks compare the label with two different enum members, so at most one insert
        // runs and neither shifts the other's index.
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Axtra3d)
        {
            FileToolbar.GetItems().Insert(4, FileCommand15);
        }
        CommandGroups.Add(FileToolbar);

        // SupportEditTool is created before FocusCommand2 but is the last entry of the Edit list.
        EditCommand1 = new UndoCommand();
        RedoCommand = new RedoCommand();
        EditCommand2 = new CopyToClipboardCommand();
        EditCommand3 = new PasteCommand();
        EditCommand4 = new PasteLinkedCopiesCommand();
        EditCommand5 = new DeleteCommand();
        EditCommand6 = new DeleteSupportCommand2();
        EditCommand7 = new SelectAllCommand();
        EditCommand8 = new DeselectAllCommand2();
        SupportEditTool = new SupportEditTool();
        EditCommand9 = new FocusCommand2();
        EditCommand10 = new DeleteDirectPartCommand();
        EditToolbar.GetItems().AddRange(new List<CommandBase>
        {
            EditCommand1, RedoCommand, EditCommand2, EditCommand3, EditCommand4, EditCommand5, EditCommand6,
            EditCommand7, EditCommand8, EditCommand9, EditCommand10, SupportEditTool
        });
        CommandGroups.Add(EditToolbar);

        // PanelView, SelectionController and ViewCommand1 to ViewCommand7 are created here, but
        // none of them is added to ViewToolbar. CollectAllCommands, FindCommandById and the
        // AppHost element pass therefore never see them; they are reached only through their
        // fields and aliases.
        PanelView = new PanelView();
        SelectionController = new SelectionController();
        ViewCommand1 = new ToggleViewCommand();
        ViewCommand2 = new ToolCommand();
        ViewCommand3 = new ViewModeCommand();
        ViewCommand4 = new ToolSelectCommand();
        ViewCommand5 = new DocumentCommand();
        ViewCommand6 = new PlaneListCommand();
        ViewCommand7 = new DefaultView();
        ViewCommand8 = new SwitchToTopView();
        ViewCommand9 = new SwitchToBottomViewCommand();
        ViewCommand10 = new ViewLeftCommand();
        ViewCommand11 = new RightViewSwitch();
        ViewCommand12 = new FrontViewCommand();
        ViewCommand13 = new IsometricViewCommand();
        ViewCommand14 = new PerspectiveViewCommand();
        // The perspective camera the focus command and the zoom dialog aim (LookAt = SetPerspectiveView: position, target).
        AppHost.Register(ViewCommand14, "camera", "ViewCamera");
        ViewCommand15 = new CrossSectionToggleTool();
        ViewCommand16 = new ShadedViewCommand();
        ViewCommand17 = new WireframeView();
        ViewCommand18 = new FilledFrameTool();
        TransparentViewMode = new TransparentViewMode();
        ViewCommand19 = new NormalViewMode();
        ViewCommand20 = new PointViewModeCommand();
        ViewCommand21 = new SupportViewCommand();
        ViewCommand22 = new IntersectionViewCommand();
        // ViewCommand23 is created before ViewCommand24, yet it is the last View entry, followed
        // only by PrintabilityCommand when that is added.
        ViewCommand23 = new PixelSnapToggle();
        ViewCommand24 = new GridSnapItem();
        ViewCommand25 = new LiveSupportCommand();
        ViewCommand26 = new ToggleCollisionDetection();
        ViewCommand27 = new CriticalSurfacePreview();
        MinimaViewToggle = new MinimaViewToggle();
        ShowCupsToggle = new ShowCupsToggle();
        IslandsViewCommand = new IslandsViewCommand();
        ViewCommand28 = new LargeCrossSectionCheck();
        ExactSupportCollisionToggle = new ExactSupportCollisionToggle();
        ViewCommand29 = new LiveIntersectionCommand();
        PixelGridCommand = new PixelGridCommand();
        // The pixel grid the scene layer's pixel alignment shows while it runs (AppHost.lpu), and the
        // critical surface preview state its part drawing reads as shading (AppHost.lpo.GetState).
        AppHost.SetElementSlot("lpu", PixelGridCommand);
        AppHost.Register(ViewCommand27, "lpo");
        // ViewCommand30 comes before ViewCommand28 in the View list, and ViewCommand24 appears
        // without ViewCommand23 between the intersection and live-support entries.
        ViewCommand30 = new ShallowSliceCommand();
        PrintabilityCommand = new PrintabilityCommand();
        // The list opens with the seven camera views, ViewCommand8 to ViewCommand14. FirstTab to
        // FourthTab at the end map to the four consecutive entries after TransparentViewMode.
        ViewToolbar.GetItems().AddRange(new List<CommandBase>
        {
            ViewCommand8, ViewCommand9, ViewCommand10, ViewCommand11, ViewCommand12, ViewCommand13, ViewCommand14,
            ViewCommand15, ViewCommand16, ViewCommand17, ViewCommand18, TransparentViewMode, ViewCommand19, ViewCommand20,
            ViewCommand21, ViewCommand22, ViewCommand24, ViewCommand25, ViewCommand26, ViewCommand27, MinimaViewToggle,
            ShowCupsToggle, IslandsViewCommand, ViewCommand30, ViewCommand28, ExactSupportCollisionToggle, ViewCommand29,
            PixelGridCommand, ViewCommand23
        });
        // PrintabilityCommand is always created but is only put on the View toolbar when debugging
        // or for the two Eldera labels, so outside those cases it is not found by
        // FindCommandById or CollectAllCommands.
        if (Debugger.IsAttached || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Eldera || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.ElderaLTE)
        {
            ViewToolbar.GetItems().Add(PrintabilityCommand);
        }
        CommandGroups.Add(ViewToolbar);

        // SupportTool16 is created in the Position block, but it is listed only in the Support
        // group below. Creating it here just needs to come before that later AddRange.
        PositionCommand1 = new ScaleHeightButton();
        PositionCommand2 = new MoveToHeightCommand();
        PositionCommand3 = new MoveToHeightButton();
        PositionCommand4 = new FloorSwitchTool();
        PositionCommand5 = new GenerateFloorCommand();
        SupportTool16 = new PlatformClosureSupport();
        PositionCommand6 = new OrientToFaceTool2();
        OrientFaceCommand = new OrientFaceCommand();
        PositionCommand7 = new PixelAlignCommand();
        PositionCommand8 = new AlignFacesCommand();
        AlignFaceCommand = new AlignFaceCommand();
        PositionCommand9 = new ArrayCopyCommand();
        PositionCommand10 = new OrientationCommand();
        NestPartsCommand = new NestPartsCommand();
        PositionCommand11 = new ScaleCommand();
        PositionCommand12 = new TransformCommand();
        PositionCommand13 = new MirrorTool2();
        PositionCommand14 = new ToolbarCommand();
        PositionCommand15 = new OrientToPlaneCommand2();
        // PositionCommand3 is listed before PositionCommand2, and PositionCommand15 follows
        // OrientFaceCommand, so toolbar position does not follow field numbers.
        PositionToolbar.GetItems().AddRange(new List<CommandBase>
        {
            PositionCommand1, PositionCommand3, PositionCommand2, PositionCommand4, PositionCommand5, PositionCommand6,
            OrientFaceCommand, PositionCommand15, PositionCommand7, PositionCommand8, AlignFaceCommand, PositionCommand10,
            PositionCommand9, PositionCommand12, PositionCommand13, PositionCommand11, PositionCommand14, NestPartsCommand
        });
        CommandGroups.Add(PositionToolbar);

        // MeshCommand12 and MeshCommand13 created here are also added to DebugToolbar later as the
        // same instances. With a debugger attached, they are flagged debug-only.
        MeshCommand1 = new MeshDiagnosisCommand();
        MeshCommand2 = new MeshRepairTool();
        JoinSupportMeshCommand = new JoinSupportMeshCommand();
        MeshCommand3 = new JoinSupportsCommand2();
        DrainageHoleTool = new DrainageHoleTool();
        MeshCommand4 = new HoleTool();
        MeshCommand5 = new InfillTool();
        MeshCommand6 = new ZBleedCompensationCommand();
        MeshCommand7 = new HollowingCommand();
        MeshCommand8 = new PlanarHoleFillCommand();
        MeshCommand9 = new PlaneCutCommand2();
        MeshCommand10 = new JoinMeshCommand();
        MeshCommand11 = new JoinDisjointMeshCommand2();
        MeshCommand12 = new ReduceMeshTool();
        MeshCommand13 = new ShrinkWrapTool();
        MeshCommand14 = new ExtrudeHolesCommand2();
        RemoveFacesCommand = new RemoveFacesCommand();
        MeshCommand15 = new MeshCommand15();
        MeshCommand16 = new MeshSmoothCommand();
        AddTextCommand = new AddTextCommand();
        // MeshCommand11 is placed before MeshCommand9, and MeshCommand14 sits next to last, so
        // field numbers do not give positions here either.
        MeshToolbar.GetItems().AddRange(new List<CommandBase>
        {
            MeshCommand1, MeshCommand2, MeshCommand3, JoinSupportMeshCommand, DrainageHoleTool, MeshCommand4, MeshCommand5,
            MeshCommand6, MeshCommand7, MeshCommand8, MeshCommand11, MeshCommand9, MeshCommand10, MeshCommand12,
            MeshCommand13, MeshCommand16, RemoveFacesCommand, MeshCommand15, MeshCommand14, AddTextCommand
        });
        CommandGroups.Add(MeshToolbar);

        // SupportFeetConnectorCommand and SupportTool12 created in this block are reused by
        // DebugToolbar. With a debugger attached, they carry IsDebugOnly in their Support group
        // too.
        SupportCommand2 = new SupportCommand2();
        SupportTool1 = new TreeSupportTool();
        BasicSupport = new BasicSupport();
        SupportTool2 = new SupportTool2();
        SupportTool3 = new SupportLatticeTool();
        SupportTool4 = new InternalSupportTool2();
        // The scene layer's support connector builds from two picks on the part alone with the scene layer's internal support step (AppHost.lqw.qby).
        AppHost.Register(AppHost.FindCommand(nameof(InternalSupportTool)), "lqw");
        SupportTool5 = new InternalTreeSupport();
        SupportTool6 = new InternalPropSupport();
        GenerateSupportCommand = new GenerateSupportCommand();
        SupportTool7 = new BasePlateSupport2();
        SupportTool8 = new SupportArrayCommand();
        SupportConnectorCommand = new SupportConnectorCommand2();
        SupportTool9 = new SupportRegionCommand();
        SupportTool10 = new AttachmentTool();
        SupportTool11 = new SectionLayerTool();
        SupportFeetConnectorCommand = new SupportFeetConnectorCommand();
        SupportTool12 = new DeleteSupportsCommand2();
        SupportTool13 = new MirrorSupportsCommand();
        CopySupportsCommand = new CopySupportsCommand();
        SupportTool14 = new CrossSupport2();
        ToolRegistration = new ToolRegistration();
        PowerLatticeCommand = new PowerLatticeCommand();
        // Whether the support profile editor lists the large lattice settings (AppHost.features.IsExpanded, as its twin reads adon).
        AppHost.Register(PowerLatticeCommand, "features");
        NoSupportZoneCommand = new NoSupportZoneCommand();
        SupportTool15 = new BaseConnectorTool();
        // SupportTool16 from the Position block sits here between SupportFeetConnectorCommand and
        // SupportConnectorCommand. ToolRegistration and PowerLatticeCommand are last, and
        // ApplyLicenseFilters can take either of them out again.
        SupportToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SupportCommand2, SupportTool12, CopySupportsCommand, SupportTool13, SupportTool1, BasicSupport, SupportTool14,
            SupportTool2, SupportTool3, SupportTool4, SupportTool5, SupportTool6, GenerateSupportCommand, SupportTool7,
            SupportTool8, SupportFeetConnectorCommand, SupportTool16, SupportConnectorCommand, SupportTool15,
            NoSupportZoneCommand, SupportTool9, ToolRegistration, PowerLatticeCommand
        });
        CommandGroups.Add(SupportToolbar);

        // The Sprue group keeps these eight commands only while the licence has
        // LicenseType.Sprues. Otherwise ApplyLicenseFilters leaves the group empty and drops it
        // from CommandGroups.
        SprueCommand1 = new ProfileSettingsPage();
        SprueCommand2 = new SprueSettingsPage();
        SprueCommand3 = new SprueBarCommand2();
        SprueCommand4 = new SprueRingTool();
        SprueCommand5 = new SprueSupport();
        SprueCommand6 = new ReservoirSettingsPage();
        SprueCommand7 = new SprueSettingsCommand();
        SprueCommand8 = new MultiSettingsCommand2();
        // SprueCommand8 and SprueCommand7 come before SprueCommand6, which is last.
        SprueToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SprueCommand1, SprueCommand2, SprueCommand3, SprueCommand4, SprueCommand5, SprueCommand8, SprueCommand7, SprueCommand6
        });
        CommandGroups.Add(SprueToolbar);

        // Two join commands are made here: JoinSliceCurvesCommand3 under the field
        // JoinSliceCurvesCommand, and JoinSliceCurvesCommand2 under SliceCurveCommand3. Both go
        // into the group.
        SplitSliceCurvesCommand = new SplitSliceCurvesCommand();
        JoinSliceCurvesCommand = new JoinSliceCurvesCommand3();
        SliceCurveCommand1 = new SliceCurvesToMeshCommand2();
        // The scene layer's slice-curves-to-mesh job its panel (FilterPanel) starts (AppHost.lrw.lbr = Execute).
        AppHost.Register(AppHost.FindCommand(nameof(SliceCurvesToMeshCommand)), "lrw");
        SliceCurveCommand2 = new CompactSliceCurvesCommand();
        SliceCurveCommand3 = new JoinSliceCurvesCommand2();
        SliceCurvesToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SplitSliceCurvesCommand, JoinSliceCurvesCommand, SliceCurveCommand1, SliceCurveCommand2, SliceCurveCommand3
        });
        CommandGroups.Add(SliceCurvesToolbar);

        // ExportCommand4 is created early but sits next to last in the list. PrintChecksTool,
        // created late, is listed first.
        ExportCommand1 = new SliceCommand();
        ExportCommand2 = new NanoDlpUploadTool();
        // UdpUploadCommand is always created. Only the label check below puts it on the toolbar,
        // where it follows StlLinkExporter.
        UdpUploadCommand = new UdpUploadCommand();
        ExportCommand3 = new HttpUploadTool();
        ExportCommand4 = new ExternalProgramRunner();
        StlLinkExporter = new StlLinkExporter();
        PrintChecksTool = new PrintChecksTool();
        ExportCommand5 = new ExportCommand5();
        ExportCommand6 = new ExportCommand6();
        ExportCommand7 = new DeviceConnectorCommand();
        ExportToolbar.GetItems().AddRange(new List<CommandBase>
        {
            PrintChecksTool, ExportCommand1, ExportCommand2, ExportCommand3, ExportCommand6, ExportCommand7, ExportCommand4, StlLinkExporter
        });
        // default(FCore.WhiteLabel) is the enum's zero value, so the unbranded build gets the UDP
        // upload command alongside Qualavik3D.
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Qualavik3D || ThemeConfig.GetWhiteLabel() == default(FCore.WhiteLabel))
        {
            ExportToolbar.GetItems().Add(UdpUploadCommand);
        }
        CommandGroups.Add(ExportToolbar);

        // JobCommand2, JobCommand3 and JobCommand4 are also the slice-job context-menu entries
        // exposed at the end as ToggledCommand1 to ToggledCommand3.
        JobCommand1 = new ImportJob2();
        ImportJobFolderCommand = new ImportJobFolderCommand();
        JobCommand2 = new JobPropertiesCommand();
        JobCommand3 = new ShowSliceProperties();
        DiagnoseJobCommand = new DiagnoseJobCommand();
        JobCommand4 = new JobExportCommand();
        JobToolbar.GetItems().AddRange(new List<CommandBase>
        {
            JobCommand1, ImportJobFolderCommand, JobCommand2, JobCommand3, DiagnoseJobCommand, JobCommand4
        });
        CommandGroups.Add(JobToolbar);

        // HelpCommand2 is created second but listed last. ApplyVisibilityRules later shows or
        // hides HelpCommand1 and HelpCommand4 by label.
        HelpGenerator = new HelpGenerator();
        HelpCommand1 = new OpenLinkCommand();
        HelpCommand2 = new VersionCommand();
        DiagnosticsCommand = new DiagnosticsCommand();
        HelpCommand3 = new OpenPanelCommand();
        LicenseActivationForm = new LicenseActivationForm();
        HelpCommand4 = new LicenseActivationCommand();
        MagicsHelpCommand = new MagicsHelpCommand();
        // The update the scene layer's new-version notice opens (AppHost.lsp.Refresh = Execute), as AppSettings' notice runs UpdateCommand.
        AppHost.Register(MagicsHelpCommand, "lsp");
        HelpToolbar.GetItems().AddRange(new List<CommandBase>
        {
            HelpGenerator, HelpCommand1, HelpCommand3, DiagnosticsCommand, LicenseActivationForm, HelpCommand4, MagicsHelpCommand, HelpCommand2
        });
        CommandGroups.Add(HelpToolbar);

        // DebugToolbar gets two fresh instances no field holds (DebugCommand2 and
        // DigitLabelScene), plus DebugCommand1 and four commands that already belong to other
        // groups. Without a debugger the group never joins CommandGroups. The fresh instances are
        // then unreachable, and the shared ones appear only in their own groups.
        DebugCommand1 = new OpenDialogCommand();
        DebugToolbar.GetItems().Add(new DebugCommand2());
        DebugToolbar.GetItems().Add(DebugCommand1);
        DebugToolbar.GetItems().Add(new DigitLabelScene());
        DebugToolbar.GetItems().Add(SupportFeetConnectorCommand);
        DebugToolbar.GetItems().Add(SupportTool12);
        DebugToolbar.GetItems().Add(MeshCommand12);
        DebugToolbar.GetItems().Add(MeshCommand13);
        // IsDebugOnly is set on the objects themselves, so the four shared commands are marked
        // debug-only wherever they are listed. ReportNewCommands then never offers them.
        if (Debugger.IsAttached)
        {
            CommandGroups.Add(DebugToolbar);
            foreach (CommandBase command in DebugToolbar.GetItems())
            {
                command.IsDebugOnly = true;
            }
        }

        // AppHost's element list and slots give the commands the groups run (the first of each type, as FindCommandById does).
        foreach (ElementBase2 element in CollectAllCommands().OfType<ElementBase2>().GroupBy(e => e.GetType()).Select(g => g.First()).ToList())
            AppHost.AddElement(element);
        // The scene layer reaches its deselect-all command (the one of its Edit group) as the service "log" (SceneState.SetTool, PickCommand, its own OnChanged).
        AppHost.Register(AppHost.FindCommand(nameof(DeselectAllCommand)), "log");
        // The focus the object tree's focus icon runs on its part (AppHost.loj.ToggleFocus; the icon's menu text is the command's tag).
        AppHost.Register(AppHost.FindCommand(nameof(FocusCommand)), "loj");
        // AuxiliaryCommand is created after the element pass and joins no group. Neither
        // CollectAllCommands nor AppHost.AddElement here sees it.
        AuxiliaryCommand = new AuxiliaryCommand();
        // EnsureToolbars runs last, once every group has its items, so default toolbars and
        // shortcut texts are built from CommandGroups as it stands at this point.
        EnsureToolbars(AppSettings.GetSettings());
    }

    /// <summary>
    /// Seeds the saved toolbar layout once, and keeps each toolbar's shortcut texts in step with
    /// its command ids. The seeding block runs only for settings that have no toolbars and were
    /// never set up. Because ToolBarIsSetup is set first, settings whose toolbars are all removed
    /// later do not get the defaults again.
    /// </summary>
    public static void EnsureToolbars(FCore.code.PelleRia settings)
    {
        if (settings.ToolBars.Count == 0 && !settings.ToolBarIsSetup)
        {
            settings.ToolBarIsSetup = true;
            // Replaces ToolBars with one saved toolbar per group that has either display flag set.
            // Each is built by the group's BuildToolbar, in CommandGroups order.
            settings.ToolBars = CommandGroups
                .Where(group => group.GetShowInToolbar() || group.GetShowInMenu())
                .Select(group => group.BuildToolbar())
                .ToList();
            // A quick toolbar is appended after the group toolbars. It has DeleteAble false, a
            // resource-string title, and ten command ids taken from resource strings.
            FCore.pelleria.FToolbar quickToolbar = new FCore.pelleria.FToolbar(ResourceStrings.GetString(1582528497))
            {
                DeleteAble = false,
                CommandsIds = new List<string>
                {
                    ResourceStrings.GetString(1582518607),
                    ResourceStrings.GetString(1582521775),
                    ResourceStrings.GetString(1582521849),
                    ResourceStrings.GetString(1582522224),
                    ResourceStrings.GetString(1582522136),
                    ResourceStrings.GetString(1582521988),
                    ResourceStrings.GetString(1582528486),
                    ResourceStrings.GetString(1582528397),
                    ResourceStrings.GetString(1582521921),
                    ResourceStrings.GetString(1582520728)
                }
            };
            settings.ToolBars.Add(quickToolbar);
            // For WhiteLabel.MicroForm, and for the three labels in the next branch, the default
            // ids are replaced by one comma-separated resource string. The list being cleared is
            // the same List<string> the already-added entry holds, so the change reaches
            // settings.ToolBars. StringSplitOptions.None keeps empty segments as entries.
            if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.MicroForm)
            {
                string commandIds = ResourceStrings.GetString(1582528438);
                quickToolbar.CommandsIds.Clear();
                quickToolbar.CommandsIds.AddRange(commandIds.Split(',', StringSplitOptions.None).ToList());
            }
            else if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Rensalix || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Sybelix || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Ixvetix)
            {
                string commandIds = ResourceStrings.GetString(1582526508);
                quickToolbar.CommandsIds.Clear();
                quickToolbar.CommandsIds.AddRange(commandIds.Split(',', StringSplitOptions.None).ToList());
            }
        }
        // The shortcut pass runs whenever toolbars exist, on first and later starts alike. It
        // walks AppSettings.GetSettings().ToolBars rather than the settings argument, and
        // RegisterCommands passes GetSettings() as that argument.
        if (settings.ToolBars.Count > 0)
        {
            foreach (FCore.pelleria.FToolbar toolbar in AppSettings.GetSettings().ToolBars)
            {
                // A toolbar's shortcut texts are rebuilt when they are missing or their count
                // differs from the id count. An id with no matching command adds nothing. For
                // example, 10 ids with one unknown give 9 texts, and since 9 differs from 10, the
                // list is rebuilt again on the next call.
                if (toolbar.FShortCuts == null || toolbar.FShortCuts.Count != toolbar.CommandsIds.Count)
                {
                    toolbar.FShortCuts = new List<string>();
                    foreach (string commandId in toolbar.CommandsIds)
                    {
                        // The lookup goes through FindCommandById, so it finds only commands in
                        // groups still present in CommandGroups.
                        CommandBase command = FindCommandById(commandId);
                        if (command != null)
                        {
                            toolbar.FShortCuts.Add(command.Shortcut().ToDisplayString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prunes groups and commands by licence and white label, reading the command fields
    /// RegisterCommands assigned. A command taken off a group disappears from CollectAllCommands
    /// and FindCommandById. Individually removed commands also get IsExpanded(false), while the
    /// sprue commands just stop being listed.
    /// </summary>
    public static void ApplyLicenseFilters()
    {
        // Without the Sprues feature, the Sprue group ends up empty and leaves CommandGroups. Its
        // commands keep whatever IsExpanded state they had.
        if (!AppHost.GetLicense().HasFeature(LicenseType.Sprues))
        {
            SprueToolbar.GetItems().AddRange(new List<CommandBase>
            {
                SprueCommand1, SprueCommand2, SprueCommand3, SprueCommand4, SprueCommand5, SprueCommand8, SprueCommand7, SprueCommand6
            });
            SprueToolbar.GetItems().Clear();
            CommandGroups.Remove(SprueToolbar);
        }
        // ToolRegistration stays only for WhiteLabel.DordaNor with the DrabeTec feature. If either
        // condition fails, it is removed from the Support group and hidden.
        if (ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.DordaNor || !AppHost.GetLicense().HasFeature(LicenseType.DrabeTec))
        {
            SupportToolbar.GetItems().Remove(ToolRegistration);
            ToolRegistration.IsExpanded(false);
        }
        // A debugger counts as full access, so the Bratelor branch under a debugger never removes
        // anything.
        bool fullAccess = Debugger.IsAttached || AppHost.GetLicense().HasFullLicense() || AppHost.GetLicense().HasFeature(LicenseType.Industrial) || AppHost.GetLicense().HasFeature(LicenseType.ServerLicense);
        // For every label other than Bratelor, and without a debugger, the power lattice and
        // ImportCommand are removed whatever the licence.
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Bratelor || Debugger.IsAttached)
        {
            // In this branch removal depends on the licence. With a full, Industrial or
            // ServerLicense licence, PowerLatticeCommand and FileCommand4 stay.
            if (!fullAccess)
            {
                SupportToolbar.GetItems().Remove(PowerLatticeCommand);
                PowerLatticeCommand.IsExpanded(false);
                FileToolbar.GetItems().Remove(FileCommand4);
                FileCommand4.IsExpanded(false);
            }
        }
        else
        {
            // Removing FileCommand4 shifts the later File entries down by one. Without a label
            // insert, RecentFilesTool moves from index 4 to 3.
            SupportToolbar.GetItems().Remove(PowerLatticeCommand);
            PowerLatticeCommand.IsExpanded(false);
            FileToolbar.GetItems().Remove(FileCommand4);
            FileCommand4.IsExpanded(false);
        }
        // Only the two Eldera labels keep the slice-curve group; for others it leaves
        // CommandGroups but its commands stay assigned.
        if (ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.ElderaLTE && ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.Eldera)
        {
            CommandGroups.Remove(SliceCurvesToolbar);
        }
    }

    /// <summary>
    /// Sets each command's shown state through IsExpanded(bool). The list rules touch only commands
    /// in the groups present when this runs. The label rules touch the named fields directly,
    /// whatever group those commands are in.
    /// </summary>
    public static void ApplyVisibilityRules()
    {
        // A non-empty SearchPaths works as an allow list: each command is shown exactly when its
        // Name() is in the list, and nothing else in this method runs. For example, SearchPaths
        // holding only the undo command's name leaves every other grouped command hidden, whatever
        // the label or ExcludedItems.
        if (ThemeConfig.SearchPaths.Count > 0)
        {
            foreach (CommandBase command in CollectAllCommands())
            {
                command.IsExpanded(ThemeConfig.SearchPaths.Contains(command.Name()));
            }
        }
        else
        {
            // Otherwise ExcludedItems is a block list by Name(): listed commands are hidden and
            // every other grouped command is set shown. That re-shows grouped commands hidden
            // earlier, and the label rules below then override it.
            if (ThemeConfig.ExcludedItems.Count > 0)
            {
                foreach (CommandBase command in CollectAllCommands())
                {
                    command.IsExpanded(!ThemeConfig.ExcludedItems.Contains(command.Name()));
                }
            }
            // For WhiteLabel.FENVATO, MeshCommand2 and MeshCommand1 are forced visible even if
            // ExcludedItems lists them, and a fixed set of mesh, help, import and export commands
            // is hidden.
            if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.FENVATO)
            {
                MeshCommand2.IsExpanded(true);
                MeshCommand1.IsExpanded(true);
                MeshCommand5.IsExpanded(false);
                MeshCommand6.IsExpanded(false);
                MeshCommand7.IsExpanded(false);
                MeshCommand4.IsExpanded(false);
                DrainageHoleTool.IsExpanded(false);
                MeshCommand8.IsExpanded(false);
                HelpGenerator.IsExpanded(false);
                HelpCommand1.IsExpanded(false);
                ImportThinSupportsCommand.IsExpanded(false);
                ExportCommand4.IsExpanded(false);
                ExportCommand2.IsExpanded(false);
                ExportCommand3.IsExpanded(false);
                StlLinkExporter.IsExpanded(false);
            }
            else if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Ixvetix)
            {
                // WhiteLabel.Ixvetix hides only the two floor commands of the Position group.
                PositionCommand4.IsExpanded(false);
                PositionCommand5.IsExpanded(false);
            }
            // HelpCommand4 stays visible only when the label is the enum's zero value; any named
            // label hides it.
            if (ThemeConfig.GetWhiteLabel() != default(FCore.WhiteLabel))
            {
                HelpCommand4.IsExpanded(false);
            }
            // This runs for every label and overrides any earlier setting, so OpenLinkCommand shows
            // only for Renvatix3D even if it is not in ExcludedItems.
            HelpCommand1.IsExpanded(ThemeConfig.GetWhiteLabel().Equals(FCore.WhiteLabel.Renvatix3D));
        }
    }

    /// <summary>
    /// Offers a dialog of commands added after settings.Version that no saved toolbar holds yet. It
    /// returns without doing anything when the check is turned off, when SearchPaths restricts the
    /// command set, or when the toolbars are empty or were never set up.
    /// </summary>
    public static void ReportNewCommands(FCore.code.PelleRia settings)
    {
        // The opt-out flag is read from AppSettings.GetSettings(), while every other check and the
        // dialog use the settings argument.
        if (!AppSettings.GetSettings().CheckForNewlyAddedCommands)
        {
            return;
        }
        if (ThemeConfig.SearchPaths.Count > 0)
        {
            return;
        }
        if (settings.ToolBars.Count == 0)
        {
            return;
        }
        if (!settings.ToolBarIsSetup)
        {
            return;
        }
        // A candidate must be newer than settings.Version, currently shown and not debug-only. For
        // example, with settings.Version at 5, a shown command with VersionAdded 6 qualifies and
        // one with 5 does not.
        List<CommandBase> candidates = CollectAllCommands()
            .Where(command => command.VersionAdded > settings.Version && command.IsExpanded() && !command.IsDebugOnly)
            .ToList();
        List<CommandBase> newCommands = new List<CommandBase>();
        foreach (CommandBase command in candidates)
        {
            // A command counts as known when any saved toolbar lists its Name() exactly. Unlike
            // FindCommandById, no suffix is added or stripped here, so an id saved in the other
            // form does not match.
            bool known = false;
            foreach (FCore.pelleria.FToolbar toolbar in settings.ToolBars)
            {
                if (toolbar.CommandsIds.Contains(command.Name()))
                {
                    known = true;
                }
            }
            // Commands in the Extra group always count as known, so they are never offered.
            if (ExtraToolbar != null && ExtraToolbar.GetItems().Contains(command))
            {
                known = true;
            }
            if (!known)
            {
                newCommands.Add(command);
            }
        }
        if (newCommands.Count == 0)
        {
            return;
        }
        // The dialog gets a translated resource-string title, the new commands, and the settings
        // object. Cast<IProfileItem> needs every new command to implement that interface;
        // otherwise it throws while the list is built.
        NewCommandsDialog dialog = new NewCommandsDialog(AppHost.Strings.Translate(ResourceStrings.GetString(1582526816), true), newCommands.Cast<IProfileItem>().ToList(), settings);
        dialog.ShowNewCommands();
    }

    /// <summary>
    /// Raises the change event only when CommandsChangedCommand is set and reports itself enabled;
    /// otherwise the call is dropped.
    /// </summary>
    public static void RaiseCommandsChanged()
    {
        if (CommandsChangedCommand != null && CommandsChangedCommand.IsEnabled())
        {
            CommandsChangedCommand.RaiseChanged(new EventArgs());
        }
    }

    /// <summary>
    /// Finds a command by id, accepting the id with or without the suffix that ResourceStrings
    /// supplies. Both sides are made to end with the suffix S, then compared with string.Equals,
    /// which is ordinal and case-sensitive: id "X" becomes "XS" and matches a command named "X" or
    /// "XS". Commands with a null Name() are skipped, and a null id throws at EndsWith. The first
    /// match in CollectAllCommands order wins, so commands in removed groups or in no group are
    /// never found.
    /// </summary>
    public static CommandBase FindCommandById(string commandId)
    {
        if (!commandId.EndsWith(ResourceStrings.GetString(1582527902)))
        {
            commandId = commandId + ResourceStrings.GetString(1582527902);
        }
        string suffix = ResourceStrings.GetString(1582527902);
        return CollectAllCommands().FirstOrDefault(command => command.Name() != null && (command.Name().EndsWith(suffix) ? command.Name() : command.Name() + suffix).Equals(commandId));
    }

    // ---------------------------------------------------------------------------------------------
    // Names other files use for the registry's commands and groups.

    /// <summary>The command whose change handler ran last with its dirty flag set (CommandBase.OnChanged).</summary>
    public static CommandBase LastChanged;

    // Second names callers use for the commands above; the note beside each says what the caller
    // does with it.
    public static OpenFileCommand OpenCommand => FileCommand2;               // OpenFiles after a requested refresh
    /// <summary>
    /// Each alias is an expression-bodied getter, so every read returns the field's current value.
    /// That is null before RegisterCommands, and the same instance afterwards, even once
    /// ApplyLicenseFilters has taken the command off its group.
    /// </summary>
    public static ImportFileCommand ImportFile => FileCommand3;               // import run by the thin-support import
    public static RecentFilesTool RecentFileList => RecentFilesTool;         // recent list refresh
    public static ReplaceFileCommand ReplaceCommand => FileCommand5;               // replace: ids of the parts to replace
    public static ImportThinSupportsCommand ThinSupportImport => ImportThinSupportsCommand; // thin-support import settings
    public static SaveCommand2 Save => FileCommand8;               // save
    public static SaveAsTool SaveAs => FileCommand9;               // save as
    public static TopViewExporter TopViewRenderer => FileCommand10;             // top-view renders
    public static ExitCommand Exit => FileCommand11;             // exit
    public static ConfigurationPanelCommand Configuration => ConfigurationPanelCommand;
    public static UndoCommand Undo => EditCommand1;               // undo
    public static DeleteCommand Delete => EditCommand5;
    public static DeselectAllCommand2 Deselect => EditCommand8;               // deselect all
    /// <summary>
    /// PanelView is in no group, so FindCommandById cannot return it; this alias, Selection and the
    /// field are the ways to it.
    /// </summary>
    public static PanelView PartSelection => PanelView;                     // ResetItems(models) = select these
    public static SwitchToTopView TopView => ViewCommand8;               // the seven camera views CommandBase3 unchecks
    public static SwitchToBottomViewCommand BottomView => ViewCommand9;
    public static ViewLeftCommand LeftView => ViewCommand10;
    public static RightViewSwitch RightView => ViewCommand11;
    public static FrontViewCommand FrontView => ViewCommand12;
    public static IsometricViewCommand IsometricView => ViewCommand13;
    public static PerspectiveViewCommand PerspectiveView => ViewCommand14;
    public static TransparentViewMode TransparentMode => TransparentViewMode; // run after a hollowing to look inside
    public static CriticalSurfacePreview CriticalSurfaceView => ViewCommand27;             // critical surface preview state
    public static PixelGridCommand PixelGrid => PixelGridCommand;       // pixel grid shown while aligning
    public static GenerateFloorCommand GenerateFloor => PositionCommand5;       // floors panel owner
    public static OrientationCommand AutoOrientation => PositionCommand10;     // automatic orientation
    public static NestPartsCommand Nesting => NestPartsCommand;       // nesting of a model list
    public static ScaleCommand Scaling => PositionCommand11;     // scale panel owner
    public static TransformCommand Transform => PositionCommand12;     // transform panel owner
    public static MirrorTool2 Mirror => PositionCommand13;     // mirror panel owner
    public static PlatformClosureSupport PlatformClosure => SupportTool16;             // platform closure panel owner
    public static ToolRegistration SupportColumnTool => ToolRegistration;       // support column designer owner
    /// <summary>
    /// adon is the same PowerLatticeCommand object. Wherever ApplyLicenseFilters took it off the
    /// Support group, IsExpanded(false) was also called on it, and readers of this alias see that
    /// state.
    /// </summary>
    public static PowerLatticeCommand adon => PowerLatticeCommand; // licence state of the power lattice
    public static SliceCurvesToMeshCommand2 SliceCurvesToMesh => SliceCurveCommand1;   // slice curves to mesh
    public static SliceCommand Slicing => ExportCommand1;           // slice after the job-folder hand-off
    public static StlLinkExporter StlLink => StlLinkExporter;         // export hand-off flag
    public static DeviceConnectorCommand DeviceConnection => ExportCommand7;           // device connector
    public static OpenLinkCommand WebLink => HelpCommand1;               // web link
    public static JoinSupportsCommand2 JoinSupports => MeshCommand3;
    public static HollowingCommand Hollowing => MeshCommand7;               // hollowing
    public static ExtrudeHolesCommand2 ExtrudeHoles => MeshCommand14;             // extrude holes panel owner
    public static MeshSmoothCommand Smoothing => MeshCommand16;             // smoothing panel owner
    public static ShowSliceProperties SliceProperties => JobCommand3;                 // slice properties panel owner
    public static DiagnoseJobCommand DiagnoseJob => DiagnoseJobCommand;

    // More names of the same commands.
    public static SaveCommand2 SaveCommand => FileCommand8;
    /// <summary>
    /// Several names return one instance: DeselectAll, ClearSelectionCommand, Deselect and
    /// SelectedCommand5 are all EditCommand8, so state set through one is seen through all.
    /// </summary>
    public static UndoCommand UndoCommand => EditCommand1;
    public static DeselectAllCommand2 DeselectAll => EditCommand8;
    public static DeselectAllCommand2 ClearSelectionCommand => EditCommand8;
    public static SelectionController SelectCommand => SelectionController;
    public static PanelView Selection => PanelView;
    public static ConfigurationPanelCommand ConfigurationPanel => ConfigurationPanelCommand;
    /// <summary>
    /// Window returns the open-file command, the same object as OpenCommand and the one registered
    /// as "Importer".
    /// </summary>
    public static OpenFileCommand Window => FileCommand2;
    public static MirrorTool2 MirrorCommand => PositionCommand13;
    public static ArrayCopyCommand ArrayCommand => PositionCommand9;
    public static SupportArrayCommand SupportArray => SupportTool8;
    public static AddTextCommand AddText => AddTextCommand;
    public static AddTextCommand TextTool => AddTextCommand;
    /// <summary>
    /// ShaderState and CriticalSurfaceView both return ViewCommand27, the object also registered
    /// with AppHost as "lpo".
    /// </summary>
    public static CriticalSurfacePreview ShaderState => ViewCommand27;
    /// <summary>
    /// Renderer and TopViewRenderer both return FileCommand10, the object registered as "Renderer"
    /// and "ImageUtils".
    /// </summary>
    public static TopViewExporter Renderer => FileCommand10;
    /// <summary>
    /// UpdateCommand returns the same object registered with AppHost as "lsp".
    /// </summary>
    public static MagicsHelpCommand UpdateCommand => MagicsHelpCommand;
    public static RecentFilesTool RecentFiles => RecentFilesTool;
    // Owners of the panels the commands open.
    public static ZBleedCompensationCommand MeasureAxes => MeshCommand6;                // Z-bleed measurement panel
    public static JobPropertiesCommand SelectedItemSettings => JobCommand2;         // job properties panel
    // The camera commands the view buttons and the SpaceMouse keys run.
    public static SwitchToTopView TopViewCommand => ViewCommand8;
    public static SwitchToBottomViewCommand BottomViewCommand => ViewCommand9;
    public static ViewLeftCommand LeftViewCommand => ViewCommand10;
    public static FrontViewCommand FrontViewCommand => ViewCommand12;
    // The four support draw modes CommandBase4 unchecks before checking its own.
    public static NormalViewMode FirstTab => ViewCommand19;
    public static PointViewModeCommand SecondTab => ViewCommand20;
    public static SupportViewCommand ThirdTab => ViewCommand21;
    public static IntersectionViewCommand FourthTab => ViewCommand22;
    // The commands made but kept off the toolbars, shown in the view panel (Container.AddViewPanel).
    public static ToggleViewCommand ViewPanelCommand1 => ViewCommand1;
    public static ToolCommand ViewPanelCommand2 => ViewCommand2;
    public static ViewModeCommand ViewPanelCommand3 => ViewCommand3;
    public static ToolSelectCommand ViewPanelCommand4 => ViewCommand4;
    public static DocumentCommand ViewPanelCommand5 => ViewCommand5;
    public static PlaneListCommand ViewPanelCommand6 => ViewCommand6;
    public static DefaultView ViewPanelCommand7 => ViewCommand7;
    // Group icons of the view panel.
    public static ShadedViewCommand ViewModeGroupCommand => ViewCommand16;
    public static SupportCommand2 SupportGroupCommand => SupportCommand2;
    public static TransformCommand TransformGroupCommand => PositionCommand12;
    // Uploads and hand-offs run after slicing.
    public static NanoDlpUploadTool NanoDlpWriter => ExportCommand2;
    public static DeviceConnectorCommand DeviceConnector => ExportCommand7;
    public static HttpUploadTool HttpUpload => ExportCommand3;
    public static UdpUploadCommand UdpUpload => UdpUploadCommand;
    public static ExternalProgramRunner StartExternalProgram => ExportCommand4;

    // The groups under the names the enable/disable passes and the shortcut handlers use.
    public static ToolbarSettings FileCommands => FileToolbar;
    public static ToolbarSettings EditCommands => EditToolbar;
    public static ToolbarSettings ViewCommands => ViewToolbar;
    public static ToolbarSettings ModelCommands => MeshToolbar;
    public static ToolbarSettings SupportCommands => SupportToolbar;
    public static ToolbarSettings SliceCommands => JobToolbar;
    public static ToolbarSettings ExportCommands => ExportToolbar;
    public static ToolbarSettings ArrangeCommands => PositionToolbar;
    // In embedded mode the same eight groups are searched for a pressed shortcut.
    public static ToolbarSettings EmbeddedCommands1 => FileCommands;
    public static ToolbarSettings EmbeddedCommands2 => EditCommands;
    public static ToolbarSettings EmbeddedCommands3 => ViewCommands;
    public static ToolbarSettings EmbeddedCommands4 => ModelCommands;
    public static ToolbarSettings EmbeddedCommands5 => SupportCommands;
    public static ToolbarSettings EmbeddedCommands6 => SliceCommands;
    public static ToolbarSettings EmbeddedCommands7 => ExportCommands;
    public static ToolbarSettings EmbeddedCommands8 => ArrangeCommands;

    // Commands the main window runs or lists by role (ToolHostController).
    /// <summary>Run after a job folder import opened the layer range: back to the default camera.</summary>
    public static IsometricViewCommand ViewportResetCommand => ViewCommand13;
    /// <summary>Commands searched for a pressed shortcut: every registered command, once.</summary>
    public static ToolbarSettings ShortcutCommands
    {
        // Builds a fresh, untitled group on each read, with all three flags false. Its items are
        // the flattened command list with repeats dropped by Distinct, which matters when a
        // debugger makes DebugToolbar repeat four commands. The list is new each time, so editing
        // it does not change the groups.
        get
        {
            ToolbarSettings all = new ToolbarSettings(string.Empty, false, false, false);
            all.SetItems(CollectAllCommands().Distinct().ToList());
            return all;
        }
    }
    /// <summary>Run once the workspace started: the default mesh and support draw modes.</summary>
    public static ShadedViewCommand StartupCommand1 => ViewCommand16;
    /// <summary>
    /// StartupCommand2 is ViewCommand19, the same object as FirstTab.
    /// </summary>
    public static NormalViewMode StartupCommand2 => ViewCommand19;
    // The right-click menu on a model (MainForm.SelectItems, shown by SwapItems).
    public static CopyToClipboardCommand SelectedCommand1 => EditCommand2;          // copy
    public static PasteCommand SelectedCommand2 => EditCommand3;          // paste
    public static PasteLinkedCopiesCommand SelectedCommand3 => EditCommand4;          // paste linked copies
    public static SelectAllCommand SelectedCommand4 => EditCommand7;          // select all
    public static DeselectAllCommand2 SelectedCommand5 => EditCommand8;          // deselect all
    public static FocusCommand2 SelectedCommand6 => EditCommand9;          // focus
    public static ReplaceFileCommand SelectedCommand7 => FileCommand5;          // replace
    public static ExportSelectedCommand SelectedCommand8 => FileCommand6;          // export selected
    public static OrientToFaceTool2 SelectedCommand9 => PositionCommand6;  // orient to face
    public static ArrayCopyCommand SelectedCommand10 => PositionCommand9; // array
    public static ScaleCommand SelectedCommand11 => PositionCommand11; // scale
    public static TransformCommand SelectedCommand12 => PositionCommand12; // transform
    public static MirrorTool2 SelectedCommand13 => PositionCommand13; // mirror
    /// <summary>In both the model menu and the support menu: delete.</summary>
    public static DeleteCommand CommonCommand => EditCommand5;
    // The right-click menu on a support structure (MainForm.DeselectItems, shown by MoveItem).
    public static SupportEditTool DeselectedCommand1 => SupportEditTool;
    public static DeleteSupportCommand2 DeselectedCommand2 => EditCommand6;
    // The right-click menu on a slice job (MainForm.ToggleItems, shown by ReorderItem).
    public static JobPropertiesCommand ToggledCommand1 => JobCommand2;
    public static ShowSliceProperties ToggledCommand2 => JobCommand3;
    public static JobExportCommand ToggledCommand3 => JobCommand4;
}
