/*
 * Builds a nested tree of settings pages and shows it in a dialog. This happens when the command
 * changes, or when OpenPanel is called directly with a section and item to pass along. The
 * constructor registers resource strings, the type yv, a key combination and the
 * ResourceStrings2.kuk() value that Code and __n2f613f4dfeabb1b45565e8fc also return. OpenPanel
 * stops early when amd.sbd() is false. Otherwise it attaches pages and groups to a root page in a
 * fixed order, adds the sprues group only under a license check, and hands root and a summary item
 * to MachineTreeView, which is refreshed and disposed within the same call.
 */
using FCore.fservices.KeyService;
using System;
using System.Collections.Generic;

[ImageAttribute("Configuration", SettingsPage.File, "Will open the configuration panel.", 0)]
internal sealed class ConfigurationPanelCommand : CommandBase
{
    public ConfigurationPanelCommand() : base(ResourceStrings.GetString(1582518754))
    {
        phg(ResourceStrings.GetString(1582545960));
        phi(ResourceStrings.GetString(1582545960));
        phm(typeof(yv));
        // The four FKey flags are combined with bitwise OR into one value, so F1, A, Shift and
        // Control are passed together in a single call.
        __n09ccaa8d69285215973080cb(FKey.F1 | FKey.A | FKey.Shift | FKey.Control);
        phj(ResourceStrings2.kuk());
    }

    /// <summary>
    /// Returns the same ResourceStrings2.kuk() value the constructor passes to phj, so the
    /// constructor and both overrides report one shared code.
    /// </summary>
    public override string Code()
    {
        return ResourceStrings2.kuk();
    }

    public override string __n2f613f4dfeabb1b45565e8fc()
    {
        return ResourceStrings2.kuk();
    }
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The base handler runs first. The panel then opens with null for both section and item,
        // so the dialog receives neither.
        OpenPanel(null, null);
    }
    public void OpenPanel(string section, string item)
    {
        // When amd.sbd() returns false, no page is built and no dialog is created.
        if (!amd.sbd())
        {
            return;
        }
        // The root page lists five sections of its own and carries typeof(yv), the same type the
        // constructor passes to phm. Every page below is attached to it through eqi(), in the
        // order of the Add calls.
        SettingsPage2 root = new SettingsPage2(ResourceStrings.GetString(1582554936), ResourceStrings2.ljw(), SettingOwner.Top, new List<SettingSection>(){ SettingSection.InterfaceLanguage,
                                                                                             SettingSection.Layout, SettingSection.Toolbar, SettingSection.StartUp,
                                                                                             SettingSection.Units
                            },
                            typeof(yv));
        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490146), ResourceStrings2.nio(), SettingOwner.Regular, new List<SettingSection>()
            {
                SettingSection.ObjectManipulator, SettingSection.RightClickMenu, SettingSection.LastCommand, SettingSection.Mouse3D
            }, null));

        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490323), ResourceStrings2.nij(), SettingOwner.Regular, new List<SettingSection>()
            {
                SettingSection.Performance, SettingSection.SliceTrackBar
            }, null));

        root.eqi().Add(new ToolbarSettingsPage());
        root.eqi().Add(new WorkFlowEditorPanel());
        // The view page gets its four child pages before it is added to root, which gives the tree
        // a third level under this entry.
        SettingsPage2 viewPage = new SettingsPage2(ResourceStrings.GetString(1582541854), ResourceStrings2.knu(), SettingOwner.LeftMiddle, new List<SettingSection>()
        {
                SettingSection.BuildPlatform, SettingSection.Creases
        }, null);
        viewPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582449446), ResourceStrings2.neu(), SettingOwner.LeftMiddle, new List<SettingSection>(){ SettingSection.Tooltips}, null));
        viewPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582543773), ResourceStrings2.kuc(), SettingOwner.LeftMiddle, new List<SettingSection>(){ SettingSection.Colors, SettingSection.PartColor}, null));
        viewPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582454219), ResourceStrings2.njh(), SettingOwner.LeftMiddle, new List<SettingSection>() { SettingSection.PlatformWarnings, SettingSection.Intersections}, typeof(lv)));
        viewPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490304), ResourceStrings2.mjv(), SettingOwner.LeftMiddle, new List<SettingSection>() { SettingSection.Printability, SettingSection.Cups, SettingSection.Overhang, SettingSection.Islands, SettingSection.LargeCrossSection, SettingSection.ShallowParts}, typeof(PrintChecksType)));
        root.eqi().Add(viewPage);

        // Import and export each nest one page per file format. The Slc, Cli, Svg and Ply children
        // reuse the same description resource on both sides, while their titles use different IDs.
        SettingsPage2 importPage = new SettingsPage2(ResourceStrings.GetString(1582532429), ResourceStrings2.lnv(), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.ImportOptions}, typeof(LineSampleDrawing));
        importPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490348), ResourceStrings.GetString(1582490268), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.Slc}, null));
        importPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582555153), ResourceStrings.GetString(1582490262), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.Cli}, null));
        importPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490248), ResourceStrings.GetString(1582490296), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.Svg}, null));
        importPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490290), ResourceStrings.GetString(1582490274), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.Ply}, null));
        importPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490452), ResourceStrings2.lxf(), SettingOwner.RightTop, new List<SettingSection>(){ SettingSection.MaterialiseMagicsThinSupports}, null));
        root.eqi().Add(importPage);

        // The export page's own section list is empty, so the five format pages beneath it carry
        // all of its sections.
        SettingsPage2 exportPage = new SettingsPage2(ResourceStrings.GetString(1582532055), ResourceStrings2.ler(), SettingOwner.Bottom, new List<SettingSection>(), typeof(akd));
        exportPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490478), ResourceStrings.GetString(1582490398), SettingOwner.Bottom, new List<SettingSection>(){ SettingSection.Stl}, null));
        exportPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490384), ResourceStrings.GetString(1582490268), SettingOwner.Bottom, new List<SettingSection>(){ SettingSection.Slc}, null));
        exportPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490368), ResourceStrings.GetString(1582490262), SettingOwner.Bottom, new List<SettingSection>(){ SettingSection.Cli}, null));
        exportPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490416), ResourceStrings.GetString(1582490296), SettingOwner.Bottom, new List<SettingSection>(){ SettingSection.Svg}, null));
        exportPage.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582490400), ResourceStrings.GetString(1582490274), SettingOwner.Bottom, new List<SettingSection>(){ SettingSection.Ply}, null));
        root.eqi().Add(exportPage);

        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582447333), ResourceStrings2.nat(), SettingOwner.Left, new List<SettingSection>(){ SettingSection.Supporting}, typeof(cay)));

        // The sprues group is added only when the license check for LicenseType.Sprues passes.
        // Without it, root has no sprues entry and the pages after it move up one place.
        if (AppHost.ajqi().__nb801b4a5ac2902d2449313b1(LicenseType.Sprues))
        {
            // Unlike the other children this is a SettingsGroup, holding eight ald instances, each
            // built from one sprue settings object read from AppSettings.vln().
            SettingsGroup spruesGroup = new SettingsGroup();
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueSingleSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueMultiSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueMulti2Settings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueBarSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueReservoirInternalSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueStarInternalSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueRingSettings));
            spruesGroup.eqi().Add(new ald(AppSettings.vln().SprueLongSettings));
            root.eqi().Add(spruesGroup);
        }

        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582445102), ResourceStrings2.mxd(), SettingOwner.Right, new List<SettingSection>(){ SettingSection.CPUSlicing, SettingSection.SliceClipping, SettingSection.SliceSetup, SettingSection.CurveClipping}, typeof(czp)));
        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582553537), ResourceStrings2.lkr(), SettingOwner.Middle, new List<SettingSection>() { SettingSection.Graphics}, null));
        root.eqi().Add(new SettingsPage2(ResourceStrings.GetString(1582540978), ResourceStrings2.kpq(), SettingOwner.BottomRight, new List<SettingSection>(){ SettingSection.SettingsBackup}, null));
        root.eqi().Add(new DiagnosticsPage());

        // The dialog gets two top-level entries, root first and then the summary item.
        List<EditorPage> pages = new List<EditorPage>();
        pages.Add(root);

        SettingsSummaryItem summary = new SettingsSummaryItem();
        pages.Add(summary);

        // section and item are passed through unchanged. The dialog is refreshed and then disposed
        // before OpenPanel returns, so nothing holds it after the call.
        MachineTreeView dialog = new MachineTreeView(AppHost.ajpf.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582490576), true), pages, section, item);
        dialog.Refresh();
        dialog.Dispose();
    }
}
