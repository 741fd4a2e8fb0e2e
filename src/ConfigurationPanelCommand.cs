/*
 * A toolbar command that builds the settings tree and shows it in a modal dialog. A click through
 * OnChanged, OpenPanel and ndp all reach ShowConfigurationPanel, which returns at once unless
 * AccessGuard allows opening settings. Otherwise it nests StyleGroup pages, each tied to a
 * SettingPage and a list of SettingKey values, under a single General group. Sprue pages are added
 * only when the Sprues license is held. A machine list page sits beside General at the top level.
 * The optional tab and setting to open at are passed to the dialog, which is disposed once
 * ShowModal returns.
 */
using FCore.fservices;
using System;
using System.Collections.Generic;

/// <summary>
/// Puts this command in the File category of the toolbar, with the hint text shown.
/// </summary>
[ToolbarHint("Configuration", CommandCategory.File, "Will open the configuration panel.", 0)]
internal sealed class ConfigurationPanelCommand : ElementBase2
{
    /// <summary>
    /// Category and description share one looked-up string. The help text and the tag below both
    /// use the localized configuration text.
    /// </summary>
    public ConfigurationPanelCommand() : base(EncodedStringTable.LookupString(-2032531791))
    {
        SetCategory(EncodedStringTable.LookupString(-2032493390));
        SetDescription(EncodedStringTable.LookupString(-2032493390));
        SetElementType(typeof(OptionsIcon));
        // The shortcut is one FKey value made by OR-ing F1, A, Shift and Control together.
        SetShortcut(KeyService.FKey.F1 | KeyService.FKey.A | KeyService.FKey.Shift | KeyService.FKey.Control);
        SetHelpText(LocalizedStrings.ConfigurationText());
    }


    public override string GetTag() { return LocalizedStrings.ConfigurationText(); }

    public override string GetDescription() { return LocalizedStrings.ConfigurationText(); }

    /// <summary>
    /// A click passes null for both arguments, so no particular tab or setting is requested.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        ShowConfigurationPanel(null,null);
    }

    /// <summary>
    /// The name the machine/print/support panels call (MachinePrintPanel).
    /// </summary>
    public void OpenPanel(string? tabInView, string? settingInView) => ShowConfigurationPanel(tabInView, settingInView);

    /// <summary>The name the machine update notice calls (AppHost.lns).</summary>
    public void ndp(string? tabInView, string? settingInView) => ShowConfigurationPanel(tabInView, settingInView);

    /// <summary>   
    /// Opens a setting window
    /// </summary>
    /// <param name="tabInView">in which tab settings to open</param>
    public void ShowConfigurationPanel(string? tabInView, string? settingInView)
    {
        // When AccessGuard.CanOpenSettings is false, nothing is built and no dialog appears, and
        // the caller is not told.
        if (!AccessGuard.CanOpenSettings())
        {
            return;
        }

        // Holds only the top-level entries. Every other page becomes a child, or grandchild, of
        // the General group built below.
        var groupsTopLevel = new List<TreeCommandBase>();
        // Each StyleGroup takes a looked-up string, a localized title, the SettingPage it belongs
        // to, the SettingKey values it lists, and an icon type or null for none. General is the
        // root of the options tree.
        var optionsGroupGeneral = new StyleGroup(EncodedStringTable.LookupString(-2032486225), LocalizedStrings.ResourceText050(), SettingPage.General, new List<SettingKey>
            {
                SettingKey.InterfaceLanguage,
                SettingKey.Layout,
                SettingKey.Toolbar,
                SettingKey.StartUp,
                SettingKey.Units
            }, typeof(OptionsIcon));
            // This group and the next both use SettingPage.Interaction. One holds the manipulator,
            // menu, last-command and 3D mouse keys, and the other holds performance, slice track
            // bar and navigator.
            optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633261), LocalizedStrings.ResourceText1172(), SettingPage.Interaction, new List<SettingKey>
                {
                    SettingKey.ObjectManipulator,
                    SettingKey.RightClickMenu,
                    SettingKey.LastCommand,
                    SettingKey.Mouse3D
                }, null));
            optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633182), LocalizedStrings.ResourceText1122(), SettingPage.Interaction, new List<SettingKey>
                {
                    SettingKey.Performance,
                    SettingKey.SliceTrackBar,
                    SettingKey.Navigator
                }, null));
            // The toolbar and workflow editor pages are their own page types rather than
            // StyleGroups, so they carry no SettingKey list here.
            optionsGroupGeneral.GetChildren().Add(new ToolbarSettingsPage());
            optionsGroupGeneral.GetChildren().Add(new WorkFlowEditorPage());
        // Visualization is built as its own subtree and attached to General only after its four
        // child groups are added.
        var optionsGroupVisualisation = new StyleGroup(EncodedStringTable.LookupString(-2032472651), LocalizedStrings.VisualizationText(), SettingPage.Visualization, new List<SettingKey>
            {
                SettingKey.BuildPlatform,
                SettingKey.Creases
            }, null);
            optionsGroupVisualisation.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032466329),LocalizedStrings.ResourceText0192(),SettingPage.Visualization, 
            new List<SettingKey>
            {
                SettingKey.Tooltips
            }, null));
            optionsGroupVisualisation.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032493115),LocalizedStrings.ColorsText(),SettingPage.Visualization,
            new List<SettingKey>
            {
                SettingKey.Colors,
                SettingKey.PartColor
            }, null));
            optionsGroupVisualisation.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032452432), LocalizedStrings.ResourceText1372(), SettingPage.Visualization, new List<SettingKey>
                {
                    SettingKey.PlatformWarnings,
                    SettingKey.Intersections
                }, typeof(WarningIcon)));
            // Eight keys, from Printability to Collisions, share one page with TickMarkPainter as
            // its icon.
            optionsGroupVisualisation.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633167),LocalizedStrings.LocalizedText1062(),SettingPage.Visualization,
            new List<SettingKey>
            {
                SettingKey.Printability,
                SettingKey.Cups,
                SettingKey.Overhang,
                SettingKey.BottomLayer,
                SettingKey.Islands,
                SettingKey.LargeCrossSection,
                SettingKey.ShallowParts,
                SettingKey.Collisions
            },
            typeof(TickMarkPainter)));
            optionsGroupGeneral.GetChildren().Add(optionsGroupVisualisation);
        // The import group's own page lists only ImportOptions. Each file format gets a child page
        // with a single key.
        var optionsGroupFilesImport = new StyleGroup(EncodedStringTable.LookupString(-2032478745),LocalizedStrings.ResourceText155(), SettingPage.OptionsImport, new List<SettingKey>
            {
                SettingKey.ImportOptions
            }, typeof(GradientSketch));
            // The Slc, Cli, Svg and Ply import pages reuse the same looked-up title strings as the
            // matching export pages below. Only their first strings differ.
            optionsGroupFilesImport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633187), EncodedStringTable.LookupString(-2032633107),SettingPage.OptionsImport,new List<SettingKey>
                {
                    SettingKey.Slc
                }, null));
            optionsGroupFilesImport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032488634), EncodedStringTable.LookupString(-2032633113),SettingPage.OptionsImport,new List<SettingKey>
                {
                    SettingKey.Cli
                }, null));
            optionsGroupFilesImport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633095), EncodedStringTable.LookupString(-2032633143),SettingPage.OptionsImport,new List<SettingKey>
                {
                    SettingKey.Svg
                }, null));
            optionsGroupFilesImport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633149), EncodedStringTable.LookupString(-2032633133),SettingPage.OptionsImport,new List<SettingKey>
                {
                    SettingKey.Ply
                }, null));
            // The thin-support key appears only under import. The export side has no matching
            // page.
            optionsGroupFilesImport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633563), LocalizedStrings.LocalizedText084(),SettingPage.OptionsImport,
                new List<SettingKey>
                {
                    SettingKey.MaterialiseMagicsThinSupports
                }, null));
            optionsGroupGeneral.GetChildren().Add(optionsGroupFilesImport);
            // Export starts with an empty key list, so all of its keys sit in the format children.
            var optionsGroupFileExport = new StyleGroup(EncodedStringTable.LookupString(-2032478615), LocalizedStrings.LocalizedText2032499569(), SettingPage.OptionsExport, new List<SettingKey>(),
                typeof(FrameBorderDrawing));
            // Stl appears only under export, and the import side has no Stl page.
            optionsGroupFileExport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633569), EncodedStringTable.LookupString(-2032633489),SettingPage.OptionsExport,new List<SettingKey>
                {
                    SettingKey.Stl
                }, null));
            optionsGroupFileExport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633503), EncodedStringTable.LookupString(-2032633107),SettingPage.OptionsExport,new List<SettingKey>
                {
                    SettingKey.Slc
                }, null));
            optionsGroupFileExport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633487), EncodedStringTable.LookupString(-2032633113),SettingPage.OptionsExport, new List<SettingKey>
                {
                    SettingKey.Cli
                }, null));
            optionsGroupFileExport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633535), EncodedStringTable.LookupString(-2032633143),SettingPage.OptionsExport, new List<SettingKey>
                {
                    SettingKey.Svg
                }, null));
            optionsGroupFileExport.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032633519), EncodedStringTable.LookupString(-2032633133),SettingPage.OptionsExport, new List<SettingKey>
                {
                    SettingKey.Ply
                }, null));
            optionsGroupGeneral.GetChildren().Add(optionsGroupFileExport);
            // Supporting comes before the sprue and slicing pages, so the order of these Add calls
            // sets the order of the tree.
            optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032463674), 
            LocalizedStrings.LocalizedText2333(), SettingPage.Supporting, new List<SettingKey>
                {
                    SettingKey.Supporting
                }, typeof(ShapeSetupB)));
            // Without the Sprues license, General goes straight from Supporting to Slicing.
            if (AppStartup.GetAppController().HasLicense(LicenseType.Sprues))
            {
                // Each of the eight sprue kinds gets an AttachedObjectSync bound to its settings
                // object, read from the current scene settings at the moment the panel is built.
                var optionsGroupSprues = new PlatformLayout();
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueSingleSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueMultiSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueMulti2Settings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueBarSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueReservoirInternalSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueStarInternalSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueRingSettings));
                optionsGroupSprues.GetChildren().Add(new AttachedObjectSync(SceneState.GetSettings().SprueLongSettings));
                optionsGroupGeneral.GetChildren().Add(optionsGroupSprues);
            }
        optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032461335), LocalizedStrings.LocalizedText1333(), SettingPage.Slicing, new List<SettingKey>
            {
                SettingKey.CPUSlicing,
                SettingKey.SliceClipping,
                SettingKey.SliceSetup,
                SettingKey.CurveClipping
            }, typeof(RingsDrawable)));
        optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032486762), LocalizedStrings.ResourceText071(), SettingPage.Graphics, new List<SettingKey>
            {
                SettingKey.Graphics
           }, null));
        optionsGroupGeneral.GetChildren().Add(new StyleGroup(EncodedStringTable.LookupString(-2032473983), LocalizedStrings.BackupText(), SettingPage.Backup, new List<SettingKey>
            {
                SettingKey.SettingsBackup,
                SettingKey.AutoSave
            }, null));
        // DiagnosticsPanel is added last, so it is the final child of General.
        optionsGroupGeneral.GetChildren().Add(new DiagnosticsPanel());

        // General and the machine list are the only two top-level entries.
        groupsTopLevel.Add(optionsGroupGeneral);
        var machineListPage = new MachineListPage();
        groupsTopLevel.Add(machineListPage);
        // The dialog gets an owner from the dialog factory, the top-level list, and the requested
        // tab and setting, either of which may be null.
        var menu =  new MachineTreeSync(AppStartup.dialogFactory.GetOwner(EncodedStringTable.LookupString(-2032633439), true), groupsTopLevel, tabInView, settingInView);
            // ShowModal blocks until the dialog closes, and only then is it disposed. The tree is
            // rebuilt on every call.
            menu.ShowModal();
            menu.Dispose();
    }
}
