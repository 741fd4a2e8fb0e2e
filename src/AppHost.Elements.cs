using System.Reflection;

/// <summary>
/// The element registry of the AppHost layer: every ElementBase2 command the program holds, found
/// by name (console) or id (toolbars, workflows), the command groups, and the named element slots
/// that panels and workflows use.
/// </summary>
internal static partial class AppHost
{
    private static List<ElementBase2> elements;
    private static readonly Dictionary<string, ElementBase2> elementSlots = new Dictionary<string, ElementBase2>(StringComparer.Ordinal);
    /// <summary>
    /// The command element behind each panel slot: the panel whose constructor passes the slot to
    /// its base is the one that command opens.
    /// </summary>
    private static readonly Dictionary<string, string> elementSlotTypes = new Dictionary<string, string>(StringComparer.Ordinal)
    {
        { "BottomPanel", "ExtrudeOpenHolesCommand" },    // LineEditorPanel
        { "ObjectTransformElement", "TransformSelectionCommand" }, // ObjectTransformPanel
        { "lqd", "FloorGenerator" },                     // GraphPanel
        { "lqh", "AlignToPixelCommand" },                // BoundingBoxPanel
        { "lqm", "ScaleTool" },                          // ShrinkageCalibrationPage
        { "lqo", "MirrorCommand" },                      // MirrorTool
        { "lqp", "ArrayCopyTool" },                      // NestingPanel
        { "ltp", "ZBleedCorrectionTool" },               // ParameterPage
        { "ltq", "PlaneCutCommand" },                    // WorkPlanePanel
        { "ltv", "SmoothMeshCommand" },                  // SelectionPage
        { "supportGeneratorElement", "PlatformClosureSupport" }, // PlatformClosurePanel
        // The view commands the SpaceMouse view buttons run.
        { "topViewCommand", "SwitchToTopView" },
        { "bottomViewCommand", "SwitchToBottomViewCommand" },
        { "leftViewCommand", "ViewLeftCommand" },
        { "frontViewCommand", "FrontViewCommand" },
        // The camera commands a camera command frees before it locks itself (SupportOptionsBase.ResetOptions),
        // in CommandRegistry's order (TopView..PerspectiveView): top first (lou, which the slice start also frees with ResetOptions).
        { "lou", "SwitchToTopView" },
        { "lov", "SwitchToBottomViewCommand" },
        { "low", "ViewLeftCommand" },
        { "lox", "RightViewSwitch" },
        { "loy", "FrontViewCommand" },
        { "loz", "IsometricViewCommand" },
        { "lpa", "PerspectiveViewCommand" },
        // After the cameras the view commands follow in CommandRegistry's order, with the zoom settings (lpj) after the eight
        // draw modes: lpo (14 on) is the critical surface preview as CriticalSurfaceView is, lpu the pixel grid. The eighth, the support
        // intersection mode, is the one the support connector runs first.
        { "lpi", "IntersectionViewCommand" },
        // The zoom settings: the perspective zoom command whose dialog (ZoomSettingsView) fits the camera (FitPerspectiveCamera).
        { "lpj", "PerspectiveViewCommand2" },
        // The nesting command, whose panel (NestingPanel2) runs its nesting (Run = StartNesting).
        { "NestingRunner", "NestingCommand" },
        // The orientation tool, whose panel (AutoOrientPanel) runs its orientation (Run = StartOrientation).
        { "commandRunner", "OrientationTool" },
        // The commands SceneState.ApplyViewSettings keeps enabled while a tool runs (with log, deselect all).
        { "lnr", "SaveCommand" },
        { "lof", "UndoCommand" },
        // The save the exit runs when the user wants the work saved first (ExitTool.TryPrepareExit).
        { "lno", "SaveCommand" },
        // The save the new document runs when the user wants the work saved first (NewDocumentCommand: Initialize is SetSaveFlags,
        // whose primary flag loads the default job once the save has ended, ConfigLoader.CompleteExport).
        { "Scene", "SaveCommand" },
        // The selection of the parts an import added (ImportOperation: nee = ClearSupports, the twin of the registry's PartSelection.ClearSelectionMasks).
        { "lok", "ClearSupportsCommand" },
        // The support dimensions command (its panel ChartRenderer2 edits the selected supports), which a left click on a support runs
        // when no tool is open (PickCommand), as the registry's edit support command shows its box on a support selected with no tool.
        { "loi", "ToolPanelElement" },
        // The selected-parts report command, which a left click on a part runs when no tool is open (PickCommand); its panel
        // (PanelRefreshArgs) takes it as its owner element (Workspace), and the delete commands close that panel.
        { "loh", "SelectedPartsCommand" },
        { "Workspace", "SelectedPartsCommand" },
        // The Stl link tool, to which ExportToProgramCommand hands the program the user chose.
        { "lse", "StlLinkTool" },
        // The pick command, to which the 3D view (ModelView) hands its clicks and box picks.
        { "pickHandler", "PickCommand" },
        // The slice command, to which the slice dialog hands its finished job (ScheduleSliceCompletion).
        { "lrz", "SliceCommand" },
        // The device connector pane, which the slice end refreshes in tool-pane mode (its OnChanged opens PrinterPanel with the pending file).
        { "DeviceConnectorPane", "DeviceConnectorCommand" },
        // The four support draw modes, which a mode frees before it sets itself (PluginRegistrationBase.RegisterPluginTypes),
        // in CommandRegistry's order (FirstTab..FourthTab): normal, point, point-line, intersection.
        { "primaryItem", "ViewMode" },
        { "secondaryItem", "PointViewModeCommand" },
        { "tertiaryItem", "PointLineViewCommand" },
        { "quaternaryItem", "IntersectionViewCommand" },
        // The icons of the 3D view's bottom toolbar groups (ModelView.BuildViewToolbar), as its twin Container.CreateViewToolbar
        // takes them: camera and support tools the transform command's, support draw modes the support command's, mesh draw
        // modes the shaded view's.
        { "supportToolCommand", "TransformSelectionCommand" },
        { "pluginCommand", "SupportCommand" },
        { "toolCommand", "ShadedViewCommand" },
        // The 3D view's select-mode bar (ModelView.AddDefaultWidgets): the select-mode commands in DialogMode's order,
        // which SelectionTool.ApplyMode ticks as its mode buttons (ClickSelectButton .. LassoSelectButton).
        { "defaultToolCommand1", "StartupPage" },
        { "defaultToolCommand2", "SelectionTool2" },
        { "defaultToolCommand3", "SelectionCommand" },
        { "defaultToolCommand4", "SupportModeTool" },
        { "defaultToolCommand5", "ImportToolDescriptor" },
        { "defaultToolCommand6", "StartupTaskPage" },
        { "defaultToolCommand7", "ModeSwitchTool" },
    };
    private static readonly List<CommandGroup> commandGroups = new List<CommandGroup>();
    /// <summary>
    /// The scene layer's command groups, in the order SceneState.ApplyViewSettings turns them off and on
    /// (as AppSettings.RefreshSceneViews does CommandRegistry's): each holds the elements whose toolbar
    /// hint names its category, under the name key and flags of CommandRegistry's toolbar of that kind.
    /// </summary>
    private static readonly (string Slot, CommandCategory Category, ToolbarSettings Toolbar)[] groupSlots =
    {
        ("lnc", CommandCategory.File, CommandRegistry.FileToolbar), ("lnw", CommandCategory.Edit, CommandRegistry.EditToolbar),
        ("lpy", CommandCategory.View, CommandRegistry.ViewToolbar), ("lqr", CommandCategory.Mesh, CommandRegistry.MeshToolbar),
        ("lss", CommandCategory.Supports, CommandRegistry.SupportToolbar), ("ltc", CommandCategory.Job, CommandRegistry.JobToolbar),
        ("ltx", CommandCategory.Slice, CommandRegistry.ExportToolbar), ("lry", CommandCategory.Move, CommandRegistry.PositionToolbar),
    };

    /// <summary>
    /// All ElementBase2 commands: one instance of every concrete subclass that can be made with a
    /// parameterless constructor, plus those added with AddElement (CommandRegistry's in place of
    /// those of their type). Built on first use.
    /// </summary>
    public static List<ElementBase2> GetAllElements()
    {
        lock (gate)
        {
            if (elements == null)
            {
                elements = new List<ElementBase2>();
                foreach (Type type in SafeTypes(typeof(ElementBase2).Assembly))
                {
                    if (type.IsAbstract || type.ContainsGenericParameters || !typeof(ElementBase2).IsAssignableFrom(type))
                        continue;
                    ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor == null)
                        continue;
                    try
                    {
                        elements.Add((ElementBase2)ctor.Invoke(null));
                    }
                    catch (Exception ex)
                    {
                        AddDebug("AppHost: element " + type.Name + " not created: " + (ex.InnerException ?? ex).Message);
                    }
                }
            }
            return elements;
        }
    }

    private static IEnumerable<Type> SafeTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.Where(t => t != null);
        }
    }

    public static void AddElement(ElementBase2 element)
    {
        List<ElementBase2> all = GetAllElements();
        lock (gate)
        {
            // One of a type the list holds takes that one's place, in the list, the slots and the groups (CommandRegistry
            // hands on the commands its toolbars and menus run).
            int i = all.FindIndex(e => e.GetType() == element.GetType());
            if (i < 0)
                all.Add(element);
            else if (all[i] != element)
            {
                foreach (string slot in elementSlots.Where(s => s.Value == all[i]).Select(s => s.Key).ToList())
                    elementSlots[slot] = element;
                foreach (CommandGroup group in commandGroups.Where(g => g.GetElements().Contains(all[i])))
                    group.GetElements()[group.GetElements().IndexOf(all[i])] = element;
                all[i] = element;
            }
        }
    }

    /// <summary>Finds an element by its name (case-insensitive), as typed on the console.</summary>
    public static ElementBase2 FindElement(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        // The suffix is added on both sides when missing, as CommandRegistry.FindCommandById does: names work with or without it.
        string suffix = EncodedStringTable.LookupString(-2032523339);
        if (!name.EndsWith(suffix))
            name += suffix;
        return GetAllElements().FirstOrDefault(e => e.GetName() != null && string.Equals(e.GetName().EndsWith(suffix) ? e.GetName() : e.GetName() + suffix, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Finds an element by id (a GUID string), by type name or by name.</summary>
    public static ElementBase2 FindCommand(string commandId)
    {
        if (string.IsNullOrEmpty(commandId))
            return null;
        List<ElementBase2> all = GetAllElements();
        if (Guid.TryParse(commandId, out Guid id))
        {
            ElementBase2 byId = all.FirstOrDefault(e => e.GetId() == id);
            if (byId != null)
                return byId;
        }
        return all.FirstOrDefault(e => string.Equals(e.GetType().Name, commandId, StringComparison.Ordinal))
            ?? FindElement(commandId);
    }

    /// <summary>The console line of a registry command's default usage (CommandBase.Commit): its name, as ElementBase2.Save logs its twin's.</summary>
    public static void RunCommand(string name)
    {
        Emit(name);
    }

    public static List<CommandGroup> CommandGroups => GetCommandGroups();

    public static List<CommandGroup> AllCommandGroups => GetCommandGroups();

    /// <summary>The command groups: the scene layer's groups are made on first use from the elements.</summary>
    private static List<CommandGroup> GetCommandGroups()
    {
        List<ElementBase2> all = GetAllElements();
        lock (gate)
        {
            if (commandGroups.Count == 0)
                foreach (var slot in groupSlots)
                {
                    var group = new CommandGroup(slot.Toolbar.GetToolbarName(), slot.Toolbar.GetShowInToolbar(), slot.Toolbar.GetShowInMenu());
                    foreach (ElementBase2 element in all.Where(e => (Attribute.GetCustomAttribute(e.GetType(), typeof(ToolbarHintAttribute)) as ToolbarHintAttribute)?.Action == slot.Category))
                        group.Add(element);
                    commandGroups.Add(group);
                }
            return commandGroups;
        }
    }

    private static CommandGroup GetCommandGroup(string slot) => GetCommandGroups()[Array.FindIndex(groupSlots, s => s.Slot == slot)];

    public static void AddCommandGroup(CommandGroup group)
    {
        if (!commandGroups.Contains(group))
            commandGroups.Add(group);
    }

    /// <summary>Puts an element into a named slot (the AppHost member its callers use).</summary>
    public static void SetElementSlot(string slot, ElementBase2 element)
    {
        lock (gate)
            elementSlots[slot] = element;
    }

    /// <summary>Names the ElementBase2 subclass that fills a slot when nothing was put there.</summary>
    public static void SetElementSlotType(string slot, string typeName)
    {
        lock (gate)
            elementSlotTypes[slot] = typeName;
    }

    private static ElementBase2 GetElementSlot(string slot)
    {
        lock (gate)
        {
            if (elementSlots.TryGetValue(slot, out ElementBase2 element))
                return element;
        }
        string typeName;
        lock (gate)
        {
            if (!elementSlotTypes.TryGetValue(slot, out typeName))
                return null;
        }
        ElementBase2 found = GetAllElements().FirstOrDefault(e => e.GetType().Name == typeName);
        if (found != null)
            SetElementSlot(slot, found);
        return found;
    }

    // ---- file filters -------------------------------------------------------------------------

    /// <summary>Filters of the project save dialog.</summary>
    public static List<ExportFileName> FileFilters() => new List<ExportFileName>(ThemeConfig.DefaultLabels);

    public static List<ExportFileName> GetFileFilters() => FileFilters();

    /// <summary>Filters of the model open dialog.</summary>
    public static List<ExportFileName> ModelFileFilters() => ModelFilters();

    public static List<ExportFileName> GetModelFileFilters() => ModelFilters();

    /// <summary>Filters of the support-profile export dialog.</summary>
    public static List<ExportFileName> SupportProfileFilters() => new List<ExportFileName>(ThemeConfig.ExtraLabels);

    public static List<ExportFileName> GetImageFileFilters() => new List<ExportFileName>
    {
        new ExportFileName("PNG", ".png"),
        new ExportFileName("JPEG", ".jpg"),
        new ExportFileName("Bitmap", ".bmp"),
    };

    private static List<ExportFileName> ModelFilters() => new List<ExportFileName>
    {
        new ExportFileName("STL", ".stl"),
        new ExportFileName("OBJ", ".obj"),
        new ExportFileName("3MF", ".3mf"),
        new ExportFileName("PLY", ".ply"),
        new ExportFileName("SLC", ".slc"),
        new ExportFileName("CLI", ".cli"),
        new ExportFileName("SVG", ".svg"),
    };

    // ---- element slots ------------------------------------------------------------------------

    public static ElementBase2 ActiveItemElement => GetElementSlot(nameof(ActiveItemElement));
    public static ElementBase2 BottomPanel => GetElementSlot(nameof(BottomPanel));
    public static ElementBase2 DeviceConnectorPane => GetElementSlot(nameof(DeviceConnectorPane));
    public static ElementBase2 DisplayCalibration => GetElementSlot(nameof(DisplayCalibration));
    public static ElementBase2 EXPORT_ATTACHMENTS => GetElementSlot(nameof(EXPORT_ATTACHMENTS));
    public static ElementBase2 EXPORT_FILE => GetElementSlot(nameof(EXPORT_FILE));
    public static ElementBase2 EXPORT_FIX => GetElementSlot(nameof(EXPORT_FIX));
    public static ElementBase2 NEST_ARRANGE => GetElementSlot(nameof(NEST_ARRANGE));
    public static ElementBase2 NEST_FILE => GetElementSlot(nameof(NEST_FILE));
    public static ElementBase2 NEST_STRETCH => GetElementSlot(nameof(NEST_STRETCH));
    public static ElementBase2 OBJECT_SLICE => GetElementSlot(nameof(OBJECT_SLICE));
    public static ElementBase2 OBJECT_VOLUME_LINES => GetElementSlot(nameof(OBJECT_VOLUME_LINES));
    public static ElementBase2 OPTIMIZE_LINE_ORDER => GetElementSlot(nameof(OPTIMIZE_LINE_ORDER));
    public static ElementBase2 OPTIMIZE_MULTI_SLICE => GetElementSlot(nameof(OPTIMIZE_MULTI_SLICE));
    public static ElementBase2 OPTIMIZE_OPTIMIZE_OBJECT => GetElementSlot(nameof(OPTIMIZE_OPTIMIZE_OBJECT));
    public static ElementBase2 OPTIMIZE_OPTIMIZE_SLICES => GetElementSlot(nameof(OPTIMIZE_OPTIMIZE_SLICES));
    public static ElementBase2 OPTIMIZE_OPTIMIZE_TORCH_PARAMETERS => GetElementSlot(nameof(OPTIMIZE_OPTIMIZE_TORCH_PARAMETERS));
    public static ElementBase2 OPTIMIZE_TUBE_LINE_FEED => GetElementSlot(nameof(OPTIMIZE_TUBE_LINE_FEED));
    public static ElementBase2 REPAIR_DIVIDE_AND_FILL => GetElementSlot(nameof(REPAIR_DIVIDE_AND_FILL));
    public static ElementBase2 REPAIR_FILL_CUT_BREAK_POINT => GetElementSlot(nameof(REPAIR_FILL_CUT_BREAK_POINT));
    public static ElementBase2 REPAIR_FIX => GetElementSlot(nameof(REPAIR_FIX));
    public static ElementBase2 REPAIR_MERGE => GetElementSlot(nameof(REPAIR_MERGE));
    public static ElementBase2 REPAIR_MERGE_CLEAN => GetElementSlot(nameof(REPAIR_MERGE_CLEAN));
    public static ElementBase2 SHV_EDITOR_NEW_SHAPE => GetElementSlot(nameof(SHV_EDITOR_NEW_SHAPE));
    public static ElementBase2 SHV_EDITOR_OPEN_EDITOR => GetElementSlot(nameof(SHV_EDITOR_OPEN_EDITOR));
    public static ElementBase2 Workspace => GetElementSlot(nameof(Workspace));
    public static ElementBase2 bottomViewCommand => GetElementSlot(nameof(bottomViewCommand));
    public static ElementBase2 defaultToolCommand1 => GetElementSlot(nameof(defaultToolCommand1));
    public static ElementBase2 defaultToolCommand2 => GetElementSlot(nameof(defaultToolCommand2));
    public static ElementBase2 defaultToolCommand3 => GetElementSlot(nameof(defaultToolCommand3));
    public static ElementBase2 defaultToolCommand4 => GetElementSlot(nameof(defaultToolCommand4));
    public static ElementBase2 defaultToolCommand5 => GetElementSlot(nameof(defaultToolCommand5));
    public static ElementBase2 defaultToolCommand6 => GetElementSlot(nameof(defaultToolCommand6));
    public static ElementBase2 defaultToolCommand7 => GetElementSlot(nameof(defaultToolCommand7));
    public static ElementBase2 frontViewCommand => GetElementSlot(nameof(frontViewCommand));
    public static ElementBase2 leftViewCommand => GetElementSlot(nameof(leftViewCommand));
    public static ElementBase2 lno => GetElementSlot(nameof(lno));
    public static ElementBase2 lnr => GetElementSlot(nameof(lnr));
    public static ElementBase2 lof => GetElementSlot(nameof(lof));
    public static ElementBase2 loh => GetElementSlot(nameof(loh));
    public static ElementBase2 loi => GetElementSlot(nameof(loi));
    public static ElementBase2 lov => GetElementSlot(nameof(lov));
    public static ElementBase2 low => GetElementSlot(nameof(low));
    public static ElementBase2 lox => GetElementSlot(nameof(lox));
    public static ElementBase2 loy => GetElementSlot(nameof(loy));
    public static ElementBase2 loz => GetElementSlot(nameof(loz));
    public static ElementBase2 lpa => GetElementSlot(nameof(lpa));
    public static ElementBase2 lpi => GetElementSlot(nameof(lpi));
    public static ElementBase2 lpu => GetElementSlot(nameof(lpu));
    public static ElementBase2 ObjectTransformElement => GetElementSlot(nameof(ObjectTransformElement));
    public static ElementBase2 lqd => GetElementSlot(nameof(lqd));
    public static ElementBase2 lqh => GetElementSlot(nameof(lqh));
    public static ElementBase2 lqm => GetElementSlot(nameof(lqm));
    public static ElementBase2 lqo => GetElementSlot(nameof(lqo));
    public static ElementBase2 lqp => GetElementSlot(nameof(lqp));
    public static ElementBase2 SupportPlacementElement => GetElementSlot(nameof(SupportPlacementElement));
    public static ElementBase2 ltp => GetElementSlot(nameof(ltp));
    public static ElementBase2 ltq => GetElementSlot(nameof(ltq));
    public static ElementBase2 GroupedItemsElement => GetElementSlot(nameof(GroupedItemsElement));
    public static ElementBase2 ltv => GetElementSlot(nameof(ltv));
    public static ElementBase2 MachineViewElement => GetElementSlot(nameof(MachineViewElement));
    public static ElementBase2 primaryItem => GetElementSlot(nameof(primaryItem));
    public static ElementBase2 quaternaryItem => GetElementSlot(nameof(quaternaryItem));
    public static ElementBase2 secondaryItem => GetElementSlot(nameof(secondaryItem));
    public static ElementBase2 supportGeneratorElement => GetElementSlot(nameof(supportGeneratorElement));
    public static ElementBase2 tertiaryItem => GetElementSlot(nameof(tertiaryItem));
    public static ElementBase2 topViewCommand => GetElementSlot(nameof(topViewCommand));
}
