// Command registry part: the placeholder field types of CommandRegistry joined to the command classes
// they stand for. Evidence per line: [id] = the obfuscated CommandRegistry field (adXX, named in field
// order) that another file uses in a way only this command fits; [cat] = the [ToolbarHint]/[ImageAttribute]
// category and help text, with the place in the group's list; [set] = the only command of that category
// left for the group, with the order inside the group chosen from the list position (see the report).

// File group (File category; F14/F15 are the white-label inserts).
global using FileCommand1 = NewDocumentCommand2;             // [cat] "Start with a new blank document", first in the list
global using FileCommand2 = OpenFileCommand;                 // [id] adke.zrx(false,false) = OpenFiles after a save asked by Open
global using FileCommand3 = ImportFileCommand;               // [id] adkf run by ImportThinSupportsCommand to open the support files
global using FileCommand4 = ImportCommand;                   // [cat] advanced import (error check, repair) next to Import; licence-gated
global using FileCommand5 = ReplaceFileCommand;              // [id] adki.agxo = SelectedItemIds (ModelImporter.ReplaceExistingObject)
global using FileCommand6 = ExportSelectedCommand;           // [set] "Export selected"
global using FileCommand7 = ExportToProgramCommand;          // [set] "Export to Program as .stl"
global using FileCommand8 = SaveCommand2;                    // [id] adkn.qnz(false,true) save asked by Open; disabled in job-folder mode
global using FileCommand9 = SaveAsTool;                      // [id] adko disabled with Save in job-folder mode
global using FileCommand10 = TopViewExporter;                // [id] adkp.agrn/agrl = RenderObjects/RenderFullView (ReportExporter)
global using FileCommand11 = ExitCommand;                    // [id] adkq.rcu/rcv/rcw = SaveStarted/SaveConfirmed/SaveAndExit (FormClosing)
global using FileCommand12 = ExportConfigurationCommand;     // [set] beside Configuration/Reset (order of 12/13 not fixed by the code)
global using FileCommand13 = ImportConfigurationCommand;     // [set] beside Configuration/Reset
global using FileCommand14 = LaunchCommand;                  // [cat] DordaNor-only hand-off export, inserted for DordaNor only
global using FileCommand15 = AxtraErpLauncher;               // [cat] Axtra3d-only ERP import, inserted for Axtra3d only

// Edit group.
global using EditCommand1 = UndoCommand;                     // [id] adkw run by the column designer's "undo orient"; before Redo
global using EditCommand2 = CopyToClipboardCommand;          // [set]
global using EditCommand3 = PasteCommand;                    // [set]
global using EditCommand4 = PasteLinkedCopiesCommand;        // [set]
global using EditCommand5 = DeleteCommand;                   // [set]
global using EditCommand6 = DeleteSupportCommand2;           // [set] deletes the window's marked supports (DeleteSupportCommand is the scene layer's)
global using EditCommand7 = SelectAllCommand;                // [set] next to Deselect all
global using EditCommand8 = DeselectAllCommand2;             // [id] adle run before a new selection (DrawingPanel, FocusCommand2, FileWorkflow) on the window's parts (DeselectAllCommand is the scene layer's)
global using EditCommand9 = FocusCommand2;                   // [set] focus on the window's parts (FocusCommand is the scene layer's)
global using EditCommand10 = DeleteDirectPartCommand;        // [set] support part delete, next to Edit support

// View group: 1-7 are made but kept off the toolbar (the bottom view panel); 8-14 the cameras that
// CommandBase3.DisableSwitches unchecks (adls..adly); then mesh modes, support modes and toggles.
global using ViewCommand1 = ToggleViewCommand;               // [set] selection-mode switch (GenerationRequest)
global using ViewCommand2 = ToolCommand;                     // [set] selection-mode switch (GenerationRequest Settings)
global using ViewCommand3 = ViewModeCommand;                 // [set] selection-mode switch (GenerationRequest Preview)
global using ViewCommand4 = ToolSelectCommand;               // [set] selection-mode switch (GenerationRequest Path)
global using ViewCommand5 = DocumentCommand;                 // [set] object selection task
global using ViewCommand6 = PlaneListCommand;                // [set]
global using ViewCommand7 = DefaultView;                     // [set]
global using ViewCommand8 = SwitchToTopView;                 // [id] camera (adls..adly)
global using ViewCommand9 = SwitchToBottomViewCommand;       // [id] camera
global using ViewCommand10 = ViewLeftCommand;                // [id] camera
global using ViewCommand11 = RightViewSwitch;                // [id] camera
global using ViewCommand12 = FrontViewCommand;              // [id] camera
global using ViewCommand13 = IsometricViewCommand;           // [id] camera
global using ViewCommand14 = PerspectiveViewCommand;         // [id] camera
global using ViewCommand15 = CrossSectionToggleTool;         // [set]
global using ViewCommand16 = ShadedViewCommand;              // [cat] mesh draw mode before Transparent
global using ViewCommand17 = WireframeView;                  // [cat] mesh draw mode
global using ViewCommand18 = FilledFrameTool;                // [cat] mesh draw mode
global using ViewCommand19 = NormalViewMode;                 // [cat] support draw mode
global using ViewCommand20 = PointViewModeCommand;           // [cat] support draw mode
global using ViewCommand21 = SupportViewCommand;             // [cat] support draw mode (point-line)
global using ViewCommand22 = IntersectionViewCommand;        // [cat] support draw mode
global using ViewCommand23 = PixelSnapToggle;                // [cat] after the pixel grid
global using ViewCommand24 = GridSnapItem;                   // [set]
global using ViewCommand25 = LiveSupportCommand;             // [set]
global using ViewCommand26 = ToggleCollisionDetection;       // [set]
global using ViewCommand27 = CriticalSurfacePreview;         // [id] admm.sbg()/sbh(int) = GetState/SetState
global using ViewCommand28 = LargeCrossSectionCheck;         // [set] print-check view
global using ViewCommand29 = LiveIntersectionCommand;        // [cat] after the exact support collision toggle
global using ViewCommand30 = ShallowSliceCommand;            // [set] print-check view

// Position group.
global using PositionCommand1 = ScaleHeightButton;           // [cat] move to height 0; toolbar order 1,3,2 = height 0, low, high
global using PositionCommand2 = MoveToHeightCommand;         // [cat] move to the machine's high table distance (the AppHost layer's; ZalvaRa.MoveToHeightCommand is the scene layer's height 0, MoveToHeightButton2 its high)
global using PositionCommand3 = MoveToHeightButton;          // [cat] move to the machine's low table distance (no other-layer twin: the window's parts with no selected part in the scene)
global using PositionCommand4 = FloorSwitchTool;             // [cat] floors; hidden with 5 for Ixvetix
global using PositionCommand5 = GenerateFloorCommand;        // [id] adnb owns BranchTreePanel (floor height/count/angle)
global using PositionCommand6 = OrientToFaceTool2;           // [cat] next to Orient-to-face-and-zero (OrientToFaceTool in azp.cs is the scene layer's)
global using PositionCommand7 = PixelAlignCommand;           // [set]
global using PositionCommand8 = AlignFacesCommand;           // [set] next to Align face (slice)
global using PositionCommand9 = ArrayCopyCommand;            // [set]
global using PositionCommand10 = OrientationCommand;         // [id] adni.gsk(...AutoOrientateSettings)
global using PositionCommand11 = ScaleCommand;               // [id] adnk owns ShrinkageScalePanel (ScaleTool, the scene layer's, opens ShrinkageCalibrationPage)
global using PositionCommand12 = TransformCommand;           // [id] adnl.kbs(TransformSettings) (AxisJogPanel)
global using PositionCommand13 = MirrorTool2;                // [id] adnm owns RenderSettingsPanel (mirror X/Y/Z), which MirrorTool2 opens (MirrorCommand is the scene layer's)
global using PositionCommand14 = ToolbarCommand;             // [cat] centre on the table, z=0, beside nesting
global using PositionCommand15 = OrientToPlaneCommand2;      // [set] (OrientToPlaneCommand is the scene layer's)

// Support group (SupportTool2 is a class of its own).
global using SupportTool1 = TreeSupportTool;                 // [set]
global using SupportTool3 = SupportLatticeTool;              // [set]
global using SupportTool4 = InternalSupportTool2;            // [set] (InternalSupportTool is the scene layer's)
global using SupportTool5 = InternalTreeSupport;             // [set]
global using SupportTool6 = InternalPropSupport;             // [set]
global using SupportTool7 = BasePlateSupport2;               // [set] (BasePlateSupport is the scene layer's)
global using SupportTool8 = SupportArrayCommand;             // [set]
global using SupportTool9 = SupportRegionCommand;            // [cat] beside No-support zone
global using SupportTool10 = AttachmentTool;                 // [set] support helper kept off the toolbar
global using SupportTool11 = SectionLayerTool;               // [set] support helper kept off the toolbar
global using SupportTool12 = DeleteSupportsCommand2;         // [set] after automatic supports; the window's parts (DeleteSupportsCommand is the scene layer's)
global using SupportTool13 = MirrorSupportsCommand;          // [cat] beside the shell copy of supports
global using SupportTool14 = CrossSupport2;                  // [set]
global using SupportTool15 = BaseConnectorTool;              // [cat] beside the support connector
global using SupportTool16 = PlatformClosureSupport;         // [id] adog owns PlatformChartView (closure height/wall/offset)
global using DebugCommand1 = OpenDialogCommand;              // [set] support refresh tool, declared among the support fields

// Mesh group.
global using MeshCommand1 = MeshDiagnosisCommand;            // [cat] kept visible for FENVATO
global using MeshCommand2 = MeshRepairTool;                  // [cat] kept visible for FENVATO
global using MeshCommand3 = JoinSupportsCommand2;            // [cat] beside Join support mesh (JoinSupportsCommand in FormCommand.cs is the scene layer's)
global using MeshCommand4 = HoleTool;                        // [cat] hollowing family hidden for FENVATO
global using MeshCommand5 = InfillTool;                      // [cat] hollowing family hidden for FENVATO
global using MeshCommand6 = ZBleedCompensationCommand;       // [set]
global using MeshCommand7 = HollowingCommand;                // [id] adqj.gfu(..., OnHollowingFinished) of the hollowing panel ScanSettingsPage
global using MeshCommand8 = PlanarHoleFillCommand;           // [set]
global using MeshCommand9 = PlaneCutCommand2;                // [id] MeshCommand9 owns the plane cut panel bza (made by PlaneCutCommand2)
global using MeshCommand10 = JoinMeshCommand;                // [set]
global using MeshCommand11 = JoinDisjointMeshCommand2;       // [set] joins the window's parts (JoinDisjointMeshCommand is the scene layer's)
global using MeshCommand12 = ReduceMeshTool;                 // [set]
global using MeshCommand13 = ShrinkWrapTool;                 // [set]
global using MeshCommand14 = ExtrudeHolesCommand2;           // [id] adqq owns DrawingPanel (made by ExtrudeHolesCommand2)
global using MeshCommand16 = MeshSmoothCommand;              // [id] adqt owns the smoothing panel (SmoothingPanel, made by MeshSmoothCommand)

// Sprue group: the eight sprue tools (single, long, bar, ring, star, reservoir, multi, multi 2).
global using SprueCommand1 = ProfileSettingsPage;            // [set] SprueSingleSettings
global using SprueCommand2 = SprueSettingsPage;              // [set] SprueLongSettings
global using SprueCommand3 = SprueBarCommand2;               // [set] SprueBarSettings (SprueBarCommand is the scene layer's)
global using SprueCommand4 = SprueRingTool;                  // [set] SprueRingSettings
global using SprueCommand5 = SprueSupport;                   // [set] SprueStarInternalSettings
global using SprueCommand6 = ReservoirSettingsPage;          // [set] SprueReservoirInternalSettings
global using SprueCommand7 = SprueSettingsCommand;           // [set] SprueMultiSettings
global using SprueCommand8 = MultiSettingsCommand2;          // [set] SprueMulti2Settings (MachineSelectionPage is the scene layer's multi sprue 2)

// Slice-curve group.
global using SliceCurveCommand1 = SliceCurvesToMeshCommand2; // [id] adou.StartConversion(... KeepSliceCurves, ReduceMesh) of the panel SliceSettingsPanel it opens (SliceCurvesToMeshCommand is the scene layer's)
global using SliceCurveCommand2 = CompactSliceCurvesCommand; // [set]
global using SliceCurveCommand3 = JoinSliceCurvesCommand2;   // [set]

// Export group.
global using ExportCommand1 = SliceCommand;                  // [id] adox run after the job-folder hand-off (slice)
global using ExportCommand2 = NanoDlpUploadTool;             // [cat] upload, hidden for FENVATO
global using ExportCommand3 = HttpUploadTool;                // [cat] upload, hidden for FENVATO
global using ExportCommand4 = ExternalProgramRunner;         // [cat] hand-off, hidden for FENVATO
global using ExportCommand7 = DeviceConnectorCommand;        // [id] adpg run by MachinePrintPanel's SDCP button

// Job group.
global using JobCommand1 = ImportJob2;                       // [cat] import slice job, first; the window layer's (bem.ImportJob.cs), which opens into the window's job list AppSettings.SupportObjects, the part list's and the view's jobs (ImportSliceJob, its scene-layer twin, opens into SceneState.extraObjects, which the window neither lists nor draws)
global using JobCommand2 = JobPropertiesCommand;             // [set]
global using JobCommand3 = ShowSliceProperties;              // [id] adqy owns ItemListView (made by ShowSliceProperties)
global using JobCommand4 = JobExportCommand;                 // [cat] export a sliced job; the window layer's, which writes the job selected in the job list JobCommand1 opens into (ExportJobTool, its scene-layer twin, reads SceneState.extraObjects, whose jobs the window cannot select)

// Help group.
global using HelpCommand1 = OpenLinkCommand;                 // [id] adpi.vxe(address) from SliceExportPage; label-gated web link
global using HelpCommand2 = VersionCommand;                  // [set] version/info screen, last
global using HelpCommand3 = OpenPanelCommand;                // [set] licence agreement
global using HelpCommand4 = LicenseActivationCommand;        // [cat] remove licence, beside activation; hidden for white labels

// Extra group: console-only commands (group shown neither on a toolbar nor in the menu).
global using ExtraCommand1 = ListMachinesCommand;
global using ExtraCommand2 = MachineListCommand;
global using ExtraCommand3 = MachineInfoCommand;
global using ExtraCommand4 = SwitchMachineCommand;
global using ExtraCommand5 = RemoveMachineCommand;
global using ExtraCommand6 = MachineSaveCommand;
global using ExtraCommand7 = ListProfilesCommand;
global using ExtraCommand8 = PrintProfileCommand2;
global using ExtraCommand9 = SupportProfileCommand2;
global using ExtraCommand10 = ProfileInfoCommand;
global using ExtraCommand11 = SupportInfoCommand;
global using ExtraCommand12 = SettingCommand;
global using ExtraCommand13 = ItemReportTool;
global using ExtraCommand14 = SelectionLogCommand;
global using ExtraCommand15 = ExportCommand;
global using ExtraCommand16 = HelpCommand;
global using ExtraCommand17 = SendPlayerInfoCommand;
