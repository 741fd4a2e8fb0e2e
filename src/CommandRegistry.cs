using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static partial class CommandRegistry
{
    public static FileCommand1 FileCommand1;
    public static FileCommand2 FileCommand2;
    public static FileCommand3 FileCommand3;
    public static FileCommand4 FileCommand4;
    public static RecentFilesTool RecentFilesTool;
    public static FileCommand5 FileCommand5;
    public static ImportThinSupportsCommand ImportThinSupportsCommand;
    public static BatchProcessorView BatchProcessorView;
    public static FileCommand6 FileCommand6;
    public static FileCommand7 FileCommand7;
    public static FileCommand8 FileCommand8;
    public static FileCommand9 FileCommand9;
    public static FileCommand10 FileCommand10;
    public static FileCommand11 FileCommand11;
    public static ConfigurationPanelCommand ConfigurationPanelCommand;
    public static FileCommand12 FileCommand12;
    public static FileCommand13 FileCommand13;
    public static ResetConfigurationCommand ResetConfigurationCommand;
    public static EditCommand1 EditCommand1;
    public static RedoCommand RedoCommand;
    public static EditCommand2 EditCommand2;
    public static EditCommand3 EditCommand3;
    public static EditCommand4 EditCommand4;
    public static EditCommand5 EditCommand5;
    public static EditCommand6 EditCommand6;
    public static EditCommand7 EditCommand7;
    public static EditCommand8 EditCommand8;
    public static EditCommand9 EditCommand9;
    public static SupportEditTool SupportEditTool;
    public static EditCommand10 EditCommand10;
    public static PanelView PanelView;
    public static SelectionController SelectionController;
    public static ViewCommand1 ViewCommand1;
    public static ViewCommand2 ViewCommand2;
    public static ViewCommand3 ViewCommand3;
    public static ViewCommand4 ViewCommand4;
    public static ViewCommand5 ViewCommand5;
    public static ViewCommand6 ViewCommand6;
    public static ViewCommand7 ViewCommand7;
    public static ViewCommand8 ViewCommand8;
    public static ViewCommand9 ViewCommand9;
    public static ViewCommand10 ViewCommand10;
    public static ViewCommand11 ViewCommand11;
    public static ViewCommand12 ViewCommand12;
    public static ViewCommand13 ViewCommand13;
    public static ViewCommand14 ViewCommand14;
    public static ViewCommand16 ViewCommand16;
    public static ViewCommand17 ViewCommand17;
    public static ViewCommand18 ViewCommand18;
    public static TransparentViewMode TransparentViewMode;
    public static ViewCommand19 ViewCommand19;
    public static ViewCommand20 ViewCommand20;
    public static ViewCommand21 ViewCommand21;
    public static ViewCommand22 ViewCommand22;
    public static ViewCommand15 ViewCommand15;
    public static ViewCommand24 ViewCommand24;
    public static ViewCommand23 ViewCommand23;
    public static ViewCommand25 ViewCommand25;
    public static ViewCommand26 ViewCommand26;
    public static ViewCommand27 ViewCommand27;
    public static MinimaViewToggle MinimaViewToggle;
    public static ShowCupsToggle ShowCupsToggle;
    public static IslandsViewCommand IslandsViewCommand;
    public static ViewCommand28 ViewCommand28;
    public static ExactSupportCollisionToggle ExactSupportCollisionToggle;
    public static ViewCommand29 ViewCommand29;
    public static PixelGridCommand PixelGridCommand;
    public static ViewCommand30 ViewCommand30;
    public static PrintabilityCommand PrintabilityCommand;
    public static PositionCommand1 PositionCommand1;
    public static PositionCommand2 PositionCommand2;
    public static PositionCommand3 PositionCommand3;
    public static PositionCommand4 PositionCommand4;
    public static PositionCommand5 PositionCommand5;
    public static PositionCommand6 PositionCommand6;
    public static OrientFaceCommand OrientFaceCommand;
    public static PositionCommand7 PositionCommand7;
    public static PositionCommand8 PositionCommand8;
    public static AlignFaceCommand AlignFaceCommand;
    public static PositionCommand9 PositionCommand9;
    public static PositionCommand10 PositionCommand10;
    public static NestPartsCommand NestPartsCommand;
    public static PositionCommand11 PositionCommand11;
    public static PositionCommand12 PositionCommand12;
    public static PositionCommand13 PositionCommand13;
    public static PositionCommand14 PositionCommand14;
    public static PositionCommand15 PositionCommand15;
    public static SupportCommand2 SupportCommand2;
    public static SupportTool1 SupportTool1;
    public static BasicSupport BasicSupport;
    public static SupportTool2 SupportTool2;
    public static SupportTool3 SupportTool3;
    public static SupportTool4 SupportTool4;
    public static SupportTool5 SupportTool5;
    public static SupportTool6 SupportTool6;
    public static GenerateSupportCommand GenerateSupportCommand;
    public static SupportTool7 SupportTool7;
    public static SupportTool8 SupportTool8;
    public static SupportConnectorCommand2 SupportConnectorCommand;
    public static SupportTool9 SupportTool9;
    public static DebugCommand1 DebugCommand1;
    public static SupportTool10 SupportTool10;
    public static SupportTool11 SupportTool11;
    public static SupportTool16 SupportTool16;
    public static SupportFeetConnectorCommand SupportFeetConnectorCommand;
    public static SupportTool12 SupportTool12;
    public static SupportTool13 SupportTool13;
    public static CopySupportsCommand CopySupportsCommand;
    public static SupportTool14 SupportTool14;
    public static ToolRegistration ToolRegistration;
    public static PowerLatticeCommand PowerLatticeCommand;
    public static NoSupportZoneCommand NoSupportZoneCommand;
    public static SupportTool15 SupportTool15;
    public static SplitSliceCurvesCommand SplitSliceCurvesCommand;
    public static JoinSliceCurvesCommand3 JoinSliceCurvesCommand;
    public static SliceCurveCommand1 SliceCurveCommand1;
    public static SliceCurveCommand2 SliceCurveCommand2;
    public static SliceCurveCommand3 SliceCurveCommand3;
    public static ExportCommand1 ExportCommand1;
    public static ExportCommand4 ExportCommand4;
    public static ExportCommand2 ExportCommand2;
    public static UdpUploadCommand UdpUploadCommand;
    public static ExportCommand3 ExportCommand3;
    public static StlLinkExporter StlLinkExporter;
    public static PrintChecksTool PrintChecksTool;
    public static ExportCommand5 ExportCommand5;
    public static ExportCommand6 ExportCommand6;
    public static ExportCommand7 ExportCommand7;
    public static HelpGenerator HelpGenerator;
    public static HelpCommand1 HelpCommand1;
    public static LicenseActivationForm LicenseActivationForm;
    public static HelpCommand3 HelpCommand3;
    public static DiagnosticsCommand DiagnosticsCommand;
    public static MagicsHelpCommand MagicsHelpCommand;
    public static HelpCommand4 HelpCommand4;
    public static HelpCommand2 HelpCommand2;
    public static SprueCommand1 SprueCommand1;
    public static SprueCommand2 SprueCommand2;
    public static SprueCommand3 SprueCommand3;
    public static SprueCommand4 SprueCommand4;
    public static SprueCommand5 SprueCommand5;
    public static SprueCommand6 SprueCommand6;
    public static SprueCommand7 SprueCommand7;
    public static SprueCommand8 SprueCommand8;
    public static AuxiliaryCommand AuxiliaryCommand;
    public static MeshCommand1 MeshCommand1;
    public static MeshCommand2 MeshCommand2;
    public static JoinSupportMeshCommand JoinSupportMeshCommand;
    public static MeshCommand3 MeshCommand3;
    public static DrainageHoleTool DrainageHoleTool;
    public static MeshCommand4 MeshCommand4;
    public static MeshCommand5 MeshCommand5;
    public static MeshCommand6 MeshCommand6;
    public static MeshCommand7 MeshCommand7;
    public static MeshCommand8 MeshCommand8;
    public static MeshCommand9 MeshCommand9;
    public static MeshCommand10 MeshCommand10;
    public static MeshCommand11 MeshCommand11;
    public static MeshCommand12 MeshCommand12;
    public static MeshCommand13 MeshCommand13;
    public static MeshCommand14 MeshCommand14;
    public static RemoveFacesCommand RemoveFacesCommand;
    public static MeshCommand15 MeshCommand15;
    public static MeshCommand16 MeshCommand16;
    public static AddTextCommand AddTextCommand;
    public static JobCommand1 JobCommand1;
    public static ImportJobFolderCommand ImportJobFolderCommand;
    public static JobCommand2 JobCommand2;
    public static JobCommand3 JobCommand3;
    public static DiagnoseJobCommand DiagnoseJobCommand;
    public static JobCommand4 JobCommand4;
    public static ExtraCommand1 ExtraCommand1;
    public static ExtraCommand3 ExtraCommand3;
    public static ExtraCommand4 ExtraCommand4;
    public static ExtraCommand5 ExtraCommand5;
    public static ExtraCommand6 ExtraCommand6;
    public static ExtraCommand2 ExtraCommand2;
    public static ExtraCommand7 ExtraCommand7;
    public static ExtraCommand8 ExtraCommand8;
    public static ExtraCommand9 ExtraCommand9;
    public static ExtraCommand10 ExtraCommand10;
    public static ReportCommand ReportCommand;
    public static ExtraCommand11 ExtraCommand11;
    public static ExtraCommand13 ExtraCommand13;
    public static ExtraCommand12 ExtraCommand12;
    public static AddMachineCommand AddMachineCommand;
    public static ExtraCommand14 ExtraCommand14;
    public static ExtraCommand15 ExtraCommand15;
    public static ExtraCommand16 ExtraCommand16;
    public static ExtraCommand17 ExtraCommand17;
    public static FileCommand14 FileCommand14;
    public static FileCommand15 FileCommand15;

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
    public static ToolbarSettings DebugToolbar = new ToolbarSettings(ResourceStrings.GetString(1582528508), true, true, true);

    public static List<ToolbarSettings> CommandGroups = new List<ToolbarSettings>();

    public static CommandBase CommandsChangedCommand = null;

    /// <summary>
    /// Commands that sit in several groups appear once per group in the result; FindCommandById
    /// returns the first, which follows group order in CommandGroups.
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
    /// Extra commands are registered first, so their group leads CommandGroups and wins lookups for
    /// any id it shares with later groups.
    /// </summary>
    public static void RegisterCommands()
    {
        ExtraCommand1 = new ExtraCommand1();
        ExtraCommand2 = new ExtraCommand2();
        ExtraCommand3 = new ExtraCommand3();
        ExtraCommand4 = new ExtraCommand4();
        ExtraCommand5 = new ExtraCommand5();
        ExtraCommand6 = new ExtraCommand6();
        ExtraCommand7 = new ExtraCommand7();
        ExtraCommand8 = new ExtraCommand8();
        ExtraCommand9 = new ExtraCommand9();
        ExtraCommand10 = new ExtraCommand10();
        ReportCommand = new ReportCommand();
        ExtraCommand11 = new ExtraCommand11();
        ExtraCommand12 = new ExtraCommand12();
        ExtraCommand13 = new ExtraCommand13();
        AddMachineCommand = new AddMachineCommand();
        ExtraCommand14 = new ExtraCommand14();
        ExtraCommand15 = new ExtraCommand15();
        ExtraCommand16 = new ExtraCommand16();
        ExtraCommand17 = new ExtraCommand17();
        ExtraToolbar.GetItems().AddRange(new List<CommandBase>
        {
            ExtraCommand1, ExtraCommand2, ExtraCommand3, ExtraCommand4, ExtraCommand5, ExtraCommand6, ExtraCommand7,
            ExtraCommand8, ExtraCommand9, ExtraCommand10, ReportCommand, ExtraCommand11, ExtraCommand13, ExtraCommand12,
            AddMachineCommand, ExtraCommand14, ExtraCommand15, ExtraCommand16, ExtraCommand17
        });
        CommandGroups.Add(ExtraToolbar);

        FileCommand1 = new FileCommand1();
        FileCommand2 = new FileCommand2();
        // The advanced import (ImportCommand) opens its files through the service "Importer" (ShowImport).
        AppHost.Register(FileCommand2, "Importer");
        FileCommand3 = new FileCommand3();
        FileCommand4 = new FileCommand4();
        FileCommand5 = new FileCommand5();
        // The scene layer's importers read the ids of the parts to replace from the service "lnj" (ImportOperation.ReplaceWithExisting).
        AppHost.Register(FileCommand5, "lnj");
        RecentFilesTool = new RecentFilesTool();
        ImportThinSupportsCommand = new ImportThinSupportsCommand();
        BatchProcessorView = new BatchProcessorView();
        FileCommand6 = new FileCommand6();
        FileCommand7 = new FileCommand7();
        FileCommand8 = new FileCommand8();
        FileCommand9 = new FileCommand9();
        FileCommand10 = new FileCommand10();
        // The top-view renderer whose pictures the print job's preview/view files, the model export's thumbnails and the slice session's job preview are.
        AppHost.Register(FileCommand10, "Renderer", "ImageUtils");
        FileCommand11 = new FileCommand11();
        ConfigurationPanelCommand = new ConfigurationPanelCommand();
        // The configuration panel the scene layer's print setup, machine pages and update notice open at a tab (ShowConfigurationPanel, ndp).
        AppHost.Register(ConfigurationPanelCommand, "lns", "PanelCommand");
        FileCommand12 = new FileCommand12();
        FileCommand13 = new FileCommand13();
        ResetConfigurationCommand = new ResetConfigurationCommand();
        FileCommand14 = new FileCommand14();
        FileCommand15 = new FileCommand15();
        FileToolbar.GetItems().AddRange(new List<CommandBase>
        {
            FileCommand1, FileCommand2, FileCommand3, FileCommand4, RecentFilesTool, FileCommand5, ImportThinSupportsCommand,
            BatchProcessorView, FileCommand6, FileCommand7, FileCommand8, FileCommand9, FileCommand10, ConfigurationPanelCommand,
            FileCommand12, FileCommand13, ResetConfigurationCommand, FileCommand11
        });
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.DordaNor)
        {
            // Position 7 is counted after the AddRange above, so it depends on the exact order of
            // that list; the Axtra3d insert below counts from the same list, and both labels
            // cannot hold at once, so the two inserts never shift each other.
            FileToolbar.GetItems().Insert(7, FileCommand14);
        }
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Axtra3d)
        {
            FileToolbar.GetItems().Insert(4, FileCommand15);
        }
        CommandGroups.Add(FileToolbar);

        EditCommand1 = new EditCommand1();
        RedoCommand = new RedoCommand();
        EditCommand2 = new EditCommand2();
        EditCommand3 = new EditCommand3();
        EditCommand4 = new EditCommand4();
        EditCommand5 = new EditCommand5();
        EditCommand6 = new EditCommand6();
        EditCommand7 = new EditCommand7();
        EditCommand8 = new EditCommand8();
        SupportEditTool = new SupportEditTool();
        EditCommand9 = new EditCommand9();
        EditCommand10 = new EditCommand10();
        EditToolbar.GetItems().AddRange(new List<CommandBase>
        {
            EditCommand1, RedoCommand, EditCommand2, EditCommand3, EditCommand4, EditCommand5, EditCommand6,
            EditCommand7, EditCommand8, EditCommand9, EditCommand10, SupportEditTool
        });
        CommandGroups.Add(EditToolbar);

        PanelView = new PanelView();
        SelectionController = new SelectionController();
        ViewCommand1 = new ViewCommand1();
        ViewCommand2 = new ViewCommand2();
        ViewCommand3 = new ViewCommand3();
        ViewCommand4 = new ViewCommand4();
        ViewCommand5 = new ViewCommand5();
        ViewCommand6 = new ViewCommand6();
        ViewCommand7 = new ViewCommand7();
        ViewCommand8 = new ViewCommand8();
        ViewCommand9 = new ViewCommand9();
        ViewCommand10 = new ViewCommand10();
        ViewCommand11 = new ViewCommand11();
        ViewCommand12 = new ViewCommand12();
        ViewCommand13 = new ViewCommand13();
        ViewCommand14 = new ViewCommand14();
        // The perspective camera the focus command and the zoom dialog aim (LookAt = SetPerspectiveView: position, target).
        AppHost.Register(ViewCommand14, "camera", "ViewCamera");
        ViewCommand15 = new ViewCommand15();
        ViewCommand16 = new ViewCommand16();
        ViewCommand17 = new ViewCommand17();
        ViewCommand18 = new ViewCommand18();
        TransparentViewMode = new TransparentViewMode();
        ViewCommand19 = new ViewCommand19();
        ViewCommand20 = new ViewCommand20();
        ViewCommand21 = new ViewCommand21();
        ViewCommand22 = new ViewCommand22();
        ViewCommand23 = new ViewCommand23();
        ViewCommand24 = new ViewCommand24();
        ViewCommand25 = new ViewCommand25();
        ViewCommand26 = new ViewCommand26();
        ViewCommand27 = new ViewCommand27();
        MinimaViewToggle = new MinimaViewToggle();
        ShowCupsToggle = new ShowCupsToggle();
        IslandsViewCommand = new IslandsViewCommand();
        ViewCommand28 = new ViewCommand28();
        ExactSupportCollisionToggle = new ExactSupportCollisionToggle();
        ViewCommand29 = new ViewCommand29();
        PixelGridCommand = new PixelGridCommand();
        // The pixel grid the scene layer's pixel alignment shows while it runs (AppHost.lpu), and the
        // critical surface preview state its part drawing reads as shading (AppHost.lpo.qmf).
        AppHost.SetElementSlot("lpu", PixelGridCommand);
        AppHost.Register(ViewCommand27, "lpo");
        ViewCommand30 = new ViewCommand30();
        PrintabilityCommand = new PrintabilityCommand();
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

        PositionCommand1 = new PositionCommand1();
        PositionCommand2 = new PositionCommand2();
        PositionCommand3 = new PositionCommand3();
        PositionCommand4 = new PositionCommand4();
        PositionCommand5 = new PositionCommand5();
        SupportTool16 = new SupportTool16();
        PositionCommand6 = new PositionCommand6();
        OrientFaceCommand = new OrientFaceCommand();
        PositionCommand7 = new PositionCommand7();
        PositionCommand8 = new PositionCommand8();
        AlignFaceCommand = new AlignFaceCommand();
        PositionCommand9 = new PositionCommand9();
        PositionCommand10 = new PositionCommand10();
        NestPartsCommand = new NestPartsCommand();
        PositionCommand11 = new PositionCommand11();
        PositionCommand12 = new PositionCommand12();
        PositionCommand13 = new PositionCommand13();
        PositionCommand14 = new PositionCommand14();
        PositionCommand15 = new PositionCommand15();
        PositionToolbar.GetItems().AddRange(new List<CommandBase>
        {
            PositionCommand1, PositionCommand3, PositionCommand2, PositionCommand4, PositionCommand5, PositionCommand6,
            OrientFaceCommand, PositionCommand15, PositionCommand7, PositionCommand8, AlignFaceCommand, PositionCommand10,
            PositionCommand9, PositionCommand12, PositionCommand13, PositionCommand11, PositionCommand14, NestPartsCommand
        });
        CommandGroups.Add(PositionToolbar);

        MeshCommand1 = new MeshCommand1();
        MeshCommand2 = new MeshCommand2();
        JoinSupportMeshCommand = new JoinSupportMeshCommand();
        MeshCommand3 = new MeshCommand3();
        DrainageHoleTool = new DrainageHoleTool();
        MeshCommand4 = new MeshCommand4();
        MeshCommand5 = new MeshCommand5();
        MeshCommand6 = new MeshCommand6();
        MeshCommand7 = new MeshCommand7();
        MeshCommand8 = new MeshCommand8();
        MeshCommand9 = new MeshCommand9();
        MeshCommand10 = new MeshCommand10();
        MeshCommand11 = new MeshCommand11();
        MeshCommand12 = new MeshCommand12();
        MeshCommand13 = new MeshCommand13();
        MeshCommand14 = new MeshCommand14();
        RemoveFacesCommand = new RemoveFacesCommand();
        MeshCommand15 = new MeshCommand15();
        MeshCommand16 = new MeshCommand16();
        AddTextCommand = new AddTextCommand();
        MeshToolbar.GetItems().AddRange(new List<CommandBase>
        {
            MeshCommand1, MeshCommand2, MeshCommand3, JoinSupportMeshCommand, DrainageHoleTool, MeshCommand4, MeshCommand5,
            MeshCommand6, MeshCommand7, MeshCommand8, MeshCommand11, MeshCommand9, MeshCommand10, MeshCommand12,
            MeshCommand13, MeshCommand16, RemoveFacesCommand, MeshCommand15, MeshCommand14, AddTextCommand
        });
        CommandGroups.Add(MeshToolbar);

        SupportCommand2 = new SupportCommand2();
        SupportTool1 = new SupportTool1();
        BasicSupport = new BasicSupport();
        SupportTool2 = new SupportTool2();
        SupportTool3 = new SupportTool3();
        SupportTool4 = new SupportTool4();
        // The scene layer's support connector builds from two picks on the part alone with the scene layer's internal support step (AppHost.lqw.qby).
        AppHost.Register(AppHost.FindCommand(nameof(InternalSupportTool)), "lqw");
        SupportTool5 = new SupportTool5();
        SupportTool6 = new SupportTool6();
        GenerateSupportCommand = new GenerateSupportCommand();
        SupportTool7 = new SupportTool7();
        SupportTool8 = new SupportTool8();
        SupportConnectorCommand = new SupportConnectorCommand2();
        SupportTool9 = new SupportTool9();
        SupportTool10 = new SupportTool10();
        SupportTool11 = new SupportTool11();
        SupportFeetConnectorCommand = new SupportFeetConnectorCommand();
        SupportTool12 = new SupportTool12();
        SupportTool13 = new SupportTool13();
        CopySupportsCommand = new CopySupportsCommand();
        SupportTool14 = new SupportTool14();
        ToolRegistration = new ToolRegistration();
        PowerLatticeCommand = new PowerLatticeCommand();
        // Whether the support profile editor lists the large lattice settings (AppHost.features.IsExpanded, as its twin reads adon).
        AppHost.Register(PowerLatticeCommand, "features");
        NoSupportZoneCommand = new NoSupportZoneCommand();
        SupportTool15 = new SupportTool15();
        SupportToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SupportCommand2, SupportTool12, CopySupportsCommand, SupportTool13, SupportTool1, BasicSupport, SupportTool14,
            SupportTool2, SupportTool3, SupportTool4, SupportTool5, SupportTool6, GenerateSupportCommand, SupportTool7,
            SupportTool8, SupportFeetConnectorCommand, SupportTool16, SupportConnectorCommand, SupportTool15,
            NoSupportZoneCommand, SupportTool9, ToolRegistration, PowerLatticeCommand
        });
        CommandGroups.Add(SupportToolbar);

        SprueCommand1 = new SprueCommand1();
        SprueCommand2 = new SprueCommand2();
        SprueCommand3 = new SprueCommand3();
        SprueCommand4 = new SprueCommand4();
        SprueCommand5 = new SprueCommand5();
        SprueCommand6 = new SprueCommand6();
        SprueCommand7 = new SprueCommand7();
        SprueCommand8 = new SprueCommand8();
        SprueToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SprueCommand1, SprueCommand2, SprueCommand3, SprueCommand4, SprueCommand5, SprueCommand8, SprueCommand7, SprueCommand6
        });
        CommandGroups.Add(SprueToolbar);

        SplitSliceCurvesCommand = new SplitSliceCurvesCommand();
        JoinSliceCurvesCommand = new JoinSliceCurvesCommand3();
        SliceCurveCommand1 = new SliceCurveCommand1();
        // The scene layer's slice-curves-to-mesh job its panel (FilterPanel) starts (AppHost.lrw.lbr = Execute).
        AppHost.Register(AppHost.FindCommand(nameof(SliceCurvesToMeshCommand)), "lrw");
        SliceCurveCommand2 = new SliceCurveCommand2();
        SliceCurveCommand3 = new SliceCurveCommand3();
        SliceCurvesToolbar.GetItems().AddRange(new List<CommandBase>
        {
            SplitSliceCurvesCommand, JoinSliceCurvesCommand, SliceCurveCommand1, SliceCurveCommand2, SliceCurveCommand3
        });
        CommandGroups.Add(SliceCurvesToolbar);

        ExportCommand1 = new ExportCommand1();
        ExportCommand2 = new ExportCommand2();
        UdpUploadCommand = new UdpUploadCommand();
        ExportCommand3 = new ExportCommand3();
        ExportCommand4 = new ExportCommand4();
        StlLinkExporter = new StlLinkExporter();
        PrintChecksTool = new PrintChecksTool();
        ExportCommand5 = new ExportCommand5();
        ExportCommand6 = new ExportCommand6();
        ExportCommand7 = new ExportCommand7();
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

        JobCommand1 = new JobCommand1();
        ImportJobFolderCommand = new ImportJobFolderCommand();
        JobCommand2 = new JobCommand2();
        JobCommand3 = new JobCommand3();
        DiagnoseJobCommand = new DiagnoseJobCommand();
        JobCommand4 = new JobCommand4();
        JobToolbar.GetItems().AddRange(new List<CommandBase>
        {
            JobCommand1, ImportJobFolderCommand, JobCommand2, JobCommand3, DiagnoseJobCommand, JobCommand4
        });
        CommandGroups.Add(JobToolbar);

        HelpGenerator = new HelpGenerator();
        HelpCommand1 = new HelpCommand1();
        HelpCommand2 = new HelpCommand2();
        DiagnosticsCommand = new DiagnosticsCommand();
        HelpCommand3 = new HelpCommand3();
        LicenseActivationForm = new LicenseActivationForm();
        HelpCommand4 = new HelpCommand4();
        MagicsHelpCommand = new MagicsHelpCommand();
        // The update the scene layer's new-version notice opens (AppHost.lsp.Refresh = Execute), as AppSettings' notice runs UpdateCommand.
        AppHost.Register(MagicsHelpCommand, "lsp");
        HelpToolbar.GetItems().AddRange(new List<CommandBase>
        {
            HelpGenerator, HelpCommand1, HelpCommand3, DiagnosticsCommand, LicenseActivationForm, HelpCommand4, MagicsHelpCommand, HelpCommand2
        });
        CommandGroups.Add(HelpToolbar);

        DebugCommand1 = new DebugCommand1();
        DebugToolbar.GetItems().Add(new DebugCommand2());
        DebugToolbar.GetItems().Add(DebugCommand1);
        DebugToolbar.GetItems().Add(new DigitLabelScene());
        // These four commands are shared with other groups; when the debug group is registered
        // they are also flagged as debug-only, which keeps them out of the new-command report even
        // though they sit on normal toolbars.
        DebugToolbar.GetItems().Add(SupportFeetConnectorCommand);
        DebugToolbar.GetItems().Add(SupportTool12);
        DebugToolbar.GetItems().Add(MeshCommand12);
        DebugToolbar.GetItems().Add(MeshCommand13);
        // The debug group is filled in every run but only joins CommandGroups under an attached
        // debugger, so otherwise its own new commands are invisible to lookups.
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
        // The focus the object tree's focus icon runs on its part (AppHost.loj.yoo = ToggleFocus; the icon's menu text is the command's tag).
        AppHost.Register(AppHost.FindCommand(nameof(FocusCommand)), "loj");
        // AuxiliaryCommand is created but put in no group, so FindCommandById never returns it.
        AuxiliaryCommand = new AuxiliaryCommand();
        // Must run after every group is added to CommandGroups, since both the default toolbars
        // and the shortcut lookup read that list.
        EnsureToolbars(AppSettings.GetSettings());
    }

    public static void EnsureToolbars(FCore.code.PelleRia settings)
    {
        // Default toolbars are built only once: the flag is set before building, so a user who
        // later deletes every toolbar is not given the defaults again.
        if (settings.ToolBars.Count == 0 && !settings.ToolBarIsSetup)
        {
            settings.ToolBarIsSetup = true;
            // Groups hidden from both toolbar and menu are skipped; of the groups built here, only
            // ExtraToolbar is created with both flags false.
            settings.ToolBars = CommandGroups
                .Where(group => group.GetShowInToolbar() || group.GetShowInMenu())
                .Select(group => group.BuildToolbar())
                .ToList();
            // This quick-access toolbar cannot be deleted by the user, and for some white labels
            // its default id list is replaced below.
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
            if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.MicroForm)
            {
                string commandIds = ResourceStrings.GetString(1582528438);
                quickToolbar.CommandsIds.Clear();
                // The resource string is a comma-separated id list; with StringSplitOptions.None,
                // empty entries such as those from a trailing comma are kept as empty ids.
                quickToolbar.CommandsIds.AddRange(commandIds.Split(',', StringSplitOptions.None).ToList());
            }
            else if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Rensalix || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Sybelix || ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Ixvetix)
            {
                string commandIds = ResourceStrings.GetString(1582526508);
                quickToolbar.CommandsIds.Clear();
                quickToolbar.CommandsIds.AddRange(commandIds.Split(',', StringSplitOptions.None).ToList());
            }
        }
        if (settings.ToolBars.Count > 0)
        {
            // This loops over the toolbars of AppSettings.GetSettings(), not of the settings
            // passed in; the two only match when the caller passes the application settings, as
            // RegisterCommands does.
            foreach (FCore.pelleria.FToolbar toolbar in AppSettings.GetSettings().ToolBars)
            {
                // Shortcut lists are rebuilt whenever their length differs from the command id
                // list, so adding or removing an id forces a rebuild; ids with no matching command
                // add no entry, so a rebuilt list can again be shorter and will be rebuilt on the
                // next call.
                if (toolbar.FShortCuts == null || toolbar.FShortCuts.Count != toolbar.CommandsIds.Count)
                {
                    toolbar.FShortCuts = new List<string>();
                    foreach (string commandId in toolbar.CommandsIds)
                    {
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
    /// Hiding works in two ways: removing a group from CommandGroups drops its commands from
    /// lookups and reports, while removing one command and calling IsExpanded(false) drops just
    /// that command.
    /// </summary>
    public static void ApplyLicenseFilters()
    {
        if (!AppHost.GetLicense().HasFeature(LicenseType.Sprues))
        {
            SprueToolbar.GetItems().AddRange(new List<CommandBase>
            {
                SprueCommand1, SprueCommand2, SprueCommand3, SprueCommand4, SprueCommand5, SprueCommand8, SprueCommand7, SprueCommand6
            });
            // The preceding AddRange only refills items that Clear removes at once, so the group
            // ends empty before it leaves CommandGroups; removing the group is what hides the
            // sprue commands.
            SprueToolbar.GetItems().Clear();
            CommandGroups.Remove(SprueToolbar);
        }
        if (ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.DordaNor || !AppHost.GetLicense().HasFeature(LicenseType.DrabeTec))
        {
            SupportToolbar.GetItems().Remove(ToolRegistration);
            ToolRegistration.IsExpanded(false);
        }
        // A debugger counts as full access, so the Bratelor branch under a debugger never removes
        // anything.
        bool fullAccess = Debugger.IsAttached || AppHost.GetLicense().HasFullLicense() || AppHost.GetLicense().HasFeature(LicenseType.Industrial) || AppHost.GetLicense().HasFeature(LicenseType.ServerLicense);
        // For every label other than Bratelor, and without a debugger, the power lattice and
        // FileCommand4 are removed whatever the licence.
        if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.Bratelor || Debugger.IsAttached)
        {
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
    /// SearchPaths, when non-empty, acts as an allow-list and overrides every other rule here;
    /// otherwise ExcludedItems acts as a deny-list and the label rules below are applied on top of
    /// it.
    /// </summary>
    public static void ApplyVisibilityRules()
    {
        if (ThemeConfig.SearchPaths.Count > 0)
        {
            foreach (CommandBase command in CollectAllCommands())
            {
                command.IsExpanded(ThemeConfig.SearchPaths.Contains(command.Name()));
            }
        }
        else
        {
            if (ThemeConfig.ExcludedItems.Count > 0)
            {
                foreach (CommandBase command in CollectAllCommands())
                {
                    command.IsExpanded(!ThemeConfig.ExcludedItems.Contains(command.Name()));
                }
            }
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
                PositionCommand4.IsExpanded(false);
                PositionCommand5.IsExpanded(false);
            }
            if (ThemeConfig.GetWhiteLabel() != default(FCore.WhiteLabel))
            {
                HelpCommand4.IsExpanded(false);
            }
            // This runs for every label and overrides any earlier setting, so HelpCommand1 shows
            // only for Renvatix3D even if it is not in ExcludedItems.
            HelpCommand1.IsExpanded(ThemeConfig.GetWhiteLabel().Equals(FCore.WhiteLabel.Renvatix3D));
        }
    }

    /// <summary>
    /// Reports commands whose VersionAdded is newer than the saved settings version, are visible,
    /// are not debug-only, and appear on no saved toolbar nor in the Extra group.
    /// </summary>
    public static void ReportNewCommands(FCore.code.PelleRia settings)
    {
        if (!AppSettings.GetSettings().CheckForNewlyAddedCommands)
        {
            return;
        }
        // With an allow-list active the visible set is fixed by configuration, so nothing is
        // reported as new.
        if (ThemeConfig.SearchPaths.Count > 0)
        {
            return;
        }
        if (settings.ToolBars.Count == 0)
        {
            return;
        }
        // A fresh setup already holds every command on its default toolbars, so reporting is only
        // meaningful once toolbars were set up earlier.
        if (!settings.ToolBarIsSetup)
        {
            return;
        }
        List<CommandBase> candidates = CollectAllCommands()
            .Where(command => command.VersionAdded > settings.Version && command.IsExpanded() && !command.IsDebugOnly)
            .ToList();
        List<CommandBase> newCommands = new List<CommandBase>();
        foreach (CommandBase command in candidates)
        {
            bool known = false;
            foreach (FCore.pelleria.FToolbar toolbar in settings.ToolBars)
            {
                // The loop keeps scanning after a match; only the final flag matters, so breaking
                // early would not change the result.
                if (toolbar.CommandsIds.Contains(command.Name()))
                {
                    known = true;
                }
            }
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
        // The dialog receives the settings object, not the global settings, so a change made there
        // goes to that object.
        NewCommandsDialog dialog = new NewCommandsDialog(AppHost.Strings.Translate(ResourceStrings.GetString(1582526816), true), newCommands.Cast<IProfileItem>().ToList(), settings);
        dialog.ShowNewCommands();
    }

    /// <summary>
    /// Does nothing until a handler command is assigned, or while it refuses to execute.
    /// </summary>
    public static void RaiseCommandsChanged()
    {
        if (CommandsChangedCommand != null && CommandsChangedCommand.IsEnabled())
        {
            CommandsChangedCommand.RaiseChanged(new EventArgs());
        }
    }

    /// <summary>
    /// Ids are compared with an ordinal, case-sensitive Equals after the suffix is added when
    /// missing, so both "X" and "X" plus the suffix find the same command; a null id throws on
    /// EndsWith.
    /// </summary>
    public static CommandBase FindCommandById(string commandId)
    {
        if (!commandId.EndsWith(ResourceStrings.GetString(1582527902)))
        {
            commandId = commandId + ResourceStrings.GetString(1582527902);
        }
        // Returns null when no registered group holds the id, including commands in removed
        // groups.
        string suffix = ResourceStrings.GetString(1582527902);
        return CollectAllCommands().FirstOrDefault(command => command.Name() != null && (command.Name().EndsWith(suffix) ? command.Name() : command.Name() + suffix).Equals(commandId));
    }

    // ---------------------------------------------------------------------------------------------
    // Names other files use for the registry's commands and groups.

    /// <summary>The command whose change handler ran last with its dirty flag set (CommandBase.OnChanged).</summary>
    public static CommandBase LastChanged;

    // The obfuscated field names (adXX) callers still use. They were given in field order, so each
    // points at the field of that order; where the original order had fields this file does not
    // declare, the use decides (what the caller does with it).
    public static FileCommand2 adke => FileCommand2;               // OpenFiles after a requested refresh
    public static FileCommand3 adkf => FileCommand3;               // import run by the thin-support import
    public static RecentFilesTool adkh => RecentFilesTool;         // recent list refresh
    public static FileCommand5 adki => FileCommand5;               // replace: ids of the parts to replace
    public static ImportThinSupportsCommand adkj => ImportThinSupportsCommand; // thin-support import settings
    public static FileCommand8 adkn => FileCommand8;               // save
    public static FileCommand9 adko => FileCommand9;               // save as
    public static FileCommand10 adkp => FileCommand10;             // top-view renders
    public static FileCommand11 adkq => FileCommand11;             // exit
    public static ConfigurationPanelCommand adkr => ConfigurationPanelCommand;
    public static EditCommand1 adkw => EditCommand1;               // undo
    public static EditCommand5 adlb => EditCommand5;
    public static EditCommand8 adle => EditCommand8;               // deselect all
    public static PanelView adli => PanelView;                     // ResetItems(models) = select these
    public static ViewCommand8 adls => ViewCommand8;               // the seven camera views CommandBase3 unchecks
    public static ViewCommand9 adlt => ViewCommand9;
    public static ViewCommand10 adlu => ViewCommand10;
    public static ViewCommand11 adlv => ViewCommand11;
    public static ViewCommand12 adlw => ViewCommand12;
    public static ViewCommand13 adlx => ViewCommand13;
    public static ViewCommand14 adly => ViewCommand14;
    public static TransparentViewMode admc => TransparentViewMode; // run after a hollowing to look inside
    public static ViewCommand27 admm => ViewCommand27;             // critical surface preview state
    public static PixelGridCommand admt => PixelGridCommand;       // pixel grid shown while aligning
    public static PositionCommand5 adnb => PositionCommand5;       // floors panel owner
    public static PositionCommand10 adni => PositionCommand10;     // automatic orientation
    public static NestPartsCommand adnj => NestPartsCommand;       // nesting of a model list
    public static PositionCommand11 adnk => PositionCommand11;     // scale panel owner
    public static PositionCommand12 adnl => PositionCommand12;     // transform panel owner
    public static PositionCommand13 adnm => PositionCommand13;     // mirror panel owner
    public static SupportTool16 adog => SupportTool16;             // platform closure panel owner
    public static ToolRegistration adom => ToolRegistration;       // support column designer owner
    public static PowerLatticeCommand adon => PowerLatticeCommand; // licence state of the power lattice
    public static SliceCurveCommand1 adou => SliceCurveCommand1;   // slice curves to mesh
    public static ExportCommand1 adox => ExportCommand1;           // slice after the job-folder hand-off
    public static StlLinkExporter adpc => StlLinkExporter;         // export hand-off flag
    public static ExportCommand7 adpg => ExportCommand7;           // device connector
    public static HelpCommand1 adpi => HelpCommand1;               // web link
    public static MeshCommand3 adqe => MeshCommand3;
    public static MeshCommand7 adqj => MeshCommand7;               // hollowing
    public static MeshCommand14 adqq => MeshCommand14;             // extrude holes panel owner
    public static MeshCommand16 adqt => MeshCommand16;             // smoothing panel owner
    public static JobCommand3 adqy => JobCommand3;                 // slice properties panel owner
    public static DiagnoseJobCommand adqz => DiagnoseJobCommand;

    // Readable names of the same commands.
    public static FileCommand8 SaveCommand => FileCommand8;
    public static EditCommand1 UndoCommand => EditCommand1;
    public static EditCommand8 DeselectAll => EditCommand8;
    public static EditCommand8 ClearSelectionCommand => EditCommand8;
    public static SelectionController SelectCommand => SelectionController;
    public static PanelView Selection => PanelView;
    public static ConfigurationPanelCommand ConfigurationPanel => ConfigurationPanelCommand;
    public static FileCommand2 Window => FileCommand2;
    public static PositionCommand13 MirrorCommand => PositionCommand13;
    public static PositionCommand9 ArrayCommand => PositionCommand9;
    public static SupportTool8 SupportArray => SupportTool8;
    public static AddTextCommand AddText => AddTextCommand;
    public static AddTextCommand TextTool => AddTextCommand;
    public static ViewCommand27 ShaderState => ViewCommand27;
    public static FileCommand10 Renderer => FileCommand10;
    public static MagicsHelpCommand UpdateCommand => MagicsHelpCommand;
    public static RecentFilesTool RecentFiles => RecentFilesTool;
    // Owners of the panels the commands open.
    public static MeshCommand6 MeasureAxes => MeshCommand6;                // Z-bleed measurement panel
    public static JobCommand2 SelectedItemSettings => JobCommand2;         // job properties panel
    // The camera commands the view buttons and the SpaceMouse keys run.
    public static ViewCommand8 TopViewCommand => ViewCommand8;
    public static ViewCommand9 BottomViewCommand => ViewCommand9;
    public static ViewCommand10 LeftViewCommand => ViewCommand10;
    public static ViewCommand12 FrontViewCommand => ViewCommand12;
    // The four support draw modes CommandBase4 unchecks before checking its own.
    public static ViewCommand19 FirstTab => ViewCommand19;
    public static ViewCommand20 SecondTab => ViewCommand20;
    public static ViewCommand21 ThirdTab => ViewCommand21;
    public static ViewCommand22 FourthTab => ViewCommand22;
    // The commands made but kept off the toolbars, shown in the view panel (Container.AddViewPanel).
    public static ViewCommand1 ViewPanelCommand1 => ViewCommand1;
    public static ViewCommand2 ViewPanelCommand2 => ViewCommand2;
    public static ViewCommand3 ViewPanelCommand3 => ViewCommand3;
    public static ViewCommand4 ViewPanelCommand4 => ViewCommand4;
    public static ViewCommand5 ViewPanelCommand5 => ViewCommand5;
    public static ViewCommand6 ViewPanelCommand6 => ViewCommand6;
    public static ViewCommand7 ViewPanelCommand7 => ViewCommand7;
    // Group icons of the view panel.
    public static ViewCommand16 ViewModeGroupCommand => ViewCommand16;
    public static SupportCommand2 SupportGroupCommand => SupportCommand2;
    public static PositionCommand12 TransformGroupCommand => PositionCommand12;
    // Uploads and hand-offs run after slicing.
    public static ExportCommand2 NanoDlpWriter => ExportCommand2;
    public static ExportCommand7 DeviceConnector => ExportCommand7;
    public static ExportCommand3 HttpUpload => ExportCommand3;
    public static UdpUploadCommand UdpUpload => UdpUploadCommand;
    public static ExportCommand4 StartExternalProgram => ExportCommand4;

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
    public static ViewCommand13 ViewportResetCommand => ViewCommand13;
    /// <summary>Commands searched for a pressed shortcut: every registered command, once.</summary>
    public static ToolbarSettings ShortcutCommands
    {
        get
        {
            ToolbarSettings all = new ToolbarSettings(string.Empty, false, false, false);
            all.SetItems(CollectAllCommands().Distinct().ToList());
            return all;
        }
    }
    /// <summary>Run once the workspace started: the default mesh and support draw modes.</summary>
    public static ViewCommand16 StartupCommand1 => ViewCommand16;
    public static ViewCommand19 StartupCommand2 => ViewCommand19;
    // The right-click menu on a model (MainForm.SelectItems, shown by SwapItems).
    public static EditCommand2 SelectedCommand1 => EditCommand2;          // copy
    public static EditCommand3 SelectedCommand2 => EditCommand3;          // paste
    public static EditCommand4 SelectedCommand3 => EditCommand4;          // paste linked copies
    public static EditCommand7 SelectedCommand4 => EditCommand7;          // select all
    public static EditCommand8 SelectedCommand5 => EditCommand8;          // deselect all
    public static EditCommand9 SelectedCommand6 => EditCommand9;          // focus
    public static FileCommand5 SelectedCommand7 => FileCommand5;          // replace
    public static FileCommand6 SelectedCommand8 => FileCommand6;          // export selected
    public static PositionCommand6 SelectedCommand9 => PositionCommand6;  // orient to face
    public static PositionCommand9 SelectedCommand10 => PositionCommand9; // array
    public static PositionCommand11 SelectedCommand11 => PositionCommand11; // scale
    public static PositionCommand12 SelectedCommand12 => PositionCommand12; // transform
    public static PositionCommand13 SelectedCommand13 => PositionCommand13; // mirror
    /// <summary>In both the model menu and the support menu: delete.</summary>
    public static EditCommand5 CommonCommand => EditCommand5;
    // The right-click menu on a support structure (MainForm.DeselectItems, shown by MoveItem).
    public static SupportEditTool DeselectedCommand1 => SupportEditTool;
    public static EditCommand6 DeselectedCommand2 => EditCommand6;
    // The right-click menu on a slice job (MainForm.ToggleItems, shown by ReorderItem).
    public static JobCommand2 ToggledCommand1 => JobCommand2;
    public static JobCommand3 ToggledCommand2 => JobCommand3;
    public static JobCommand4 ToggledCommand3 => JobCommand4;
}
