/*
 * Builds a help manual file from the program's own metadata and opens it, unless ColorPalette
 * supplies a help URL, which is then opened instead. OpenManual deletes any existing file, calls
 * GenerateManual to rebuild it, then launches it through a shell process or MessageService.
 * GenerateManual first calls CollectHints, which uses reflection over the assembly's types to
 * gather ToolbarHintAttribute objects into the shared _hints list. It then builds a fixed tree of
 * SettingNode sections that all share that list, writes each top-level node into the summary and
 * detail builders, and merges both into the template. The working fields are reset at the end, so
 * the next run starts empty.
 */
using FCore;
using FCore.code;
using FCore.fservices.KeyService;
using FCore.pelleria;
using FCore.globals;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;

internal sealed class ManualViewer : ElementBase2
{
    /// <summary>
    /// _summary and _details exist only during GenerateManual: they are created at its start,
    /// filled by every top-level section, merged into the template and set back to null afterwards.
    /// </summary>
    private StringBuilder _summary;
    private StringBuilder _details;
    /// <summary>
    /// Holds the top-level sections in output order; nested nodes hang off each node's GetChildren
    /// list, not this one.
    /// </summary>
    private List<SettingNode> _sections;
    /// <summary>
    /// CollectHints fills this list, and every SettingNode receives it by reference. GenerateManual
    /// swaps in a fresh list at the end, or a second run would append every hint again.
    /// </summary>
    private List<ToolbarHintAttribute> _hints = new List<ToolbarHintAttribute>();
    /// <summary>
    /// Read-only template; GenerateManual works on a copy, so each run starts from the same text.
    /// </summary>
    private string _template = EncodedStringTable.LookupString(-2032634487);

    /// <summary>
    /// Ties the element to Control+F1. Category and description receive the same looked-up string,
    /// and typeof(BadgeIcon2) goes to SetElementType.
    /// </summary>
    public ManualViewer()
        : base(EncodedStringTable.LookupString(-2032517157))
    {
        SetCategory(EncodedStringTable.LookupString(-2032487386));
        SetDescription(EncodedStringTable.LookupString(-2032487386));
        SetShortcut(FKey.F1 | FKey.Control);
        SetElementType(typeof(BadgeIcon2));
        SetHelpText(LocalizedStrings.ResourceText089());
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText090();
    }

    /// <summary>
    /// Callers of GetDescription get the same localized text as GetTag, not the string passed to
    /// SetDescription in the constructor.
    /// </summary>
    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText090();
    }

    /// <summary>
    /// Unlike OnChanged, this ignores any configured help URL and always rebuilds and opens the
    /// local manual at the given section.
    /// </summary>
    public void ShowManualSection(string section)
    {
        OpenManual(section);
    }

    /// <summary>
    /// A non-empty help URL wins: it is opened and the local manual is neither built nor opened.
    /// Otherwise the manual opens without a section.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        if (!string.IsNullOrEmpty(ColorPalette.GetHelpUrl()))
        {
            MessageService.OpenUrl(ColorPalette.GetHelpUrl(), null);
            return;
        }
        OpenManual(null);
    }

    /// <summary>
    /// Any exception while deleting or generating is only logged, and control still reaches the
    /// existence check. If the delete failed, the old file is opened. If generation failed after a
    /// successful delete, no file exists and an error naming the path is logged.
    /// </summary>
    private void OpenManual(string section)
    {
        try
        {
            // The existing file is removed first, so the check below is true after every
            // successful delete, and the manual is regenerated on each call with current shortcuts
            // and settings.
            if (File.Exists(GetManualPath()))
            {
                File.Delete(GetManualPath());
            }
            if (!File.Exists(GetManualPath()))
            {
                GenerateManual();
            }
        }
        catch (Exception exception)
        {
            AppStartup.GetErrorLogger().LogError(EncodedStringTable.LookupString(-2032636045) + exception.Message);
        }
        if (File.Exists(GetManualPath()))
        {
            // With a section, the path and section are joined by a looked-up separator.
            // Backslashes become forward slashes and a looked-up prefix goes in front. The result
            // becomes the process argument.
            if (!string.IsNullOrEmpty(section))
            {
                string argument = EncodedStringTable.LookupString(-2032635992) + (GetManualPath() + EncodedStringTable.LookupString(-2032635969) + section).Replace('\\', '/');
                try
                {
                    // UseShellExecute lets the shell resolve the file name. If the start throws
                    // Win32Exception, the plain manual path is opened through MessageService
                    // instead, without the section.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.UseShellExecute = true;
                    processStartInfo.FileName = ColorPalette.GetHelpUrl();
                    processStartInfo.FileName = EncodedStringTable.LookupString(-2032635983);
                    processStartInfo.Arguments = argument;
                    Process.Start(processStartInfo);
                }
                catch (Win32Exception)
                {
                    MessageService.OpenUrl(GetManualPath(), null);
                }
            }
            else
            {
                MessageService.OpenUrl(GetManualPath(), null);
            }
        }
        else
        {
            AppStartup.GetErrorLogger().LogError(LocalizedStrings.ResourceText093() + EncodedStringTable.LookupString(-2032513257) + GetManualPath());
        }
    }

    /// <summary>
    /// The path is built by plain string concatenation, not Path.Combine, so any separator between
    /// folder and file name must come from one of the two strings. Callers recompute it on every
    /// use.
    /// </summary>
    private string GetManualPath()
    {
        return AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032636030);
    }

    /// <summary>
    /// Builds the whole manual in memory and writes it with File.WriteAllText, replacing any file
    /// at the path. CollectHints runs first, so _hints is complete when the nodes are built from
    /// it.
    /// </summary>
    private void GenerateManual()
    {
        _summary = new StringBuilder();
        _details = new StringBuilder();
        _sections = new List<SettingNode>();
        CollectHints();
        List<ToolbarHintAttribute> hintList = _hints;
        Func<ToolbarHintAttribute, bool> predicate = (ToolbarHintAttribute hint) => hint.Action == CommandCategory.Job;
        _ = hintList.Where(predicate).ToList();
        // Each SettingNode gets a title, a CommandCategory, an integer and the shared hint list.
        // The integer follows nesting in this tree: 0 for _sections entries, 1 for their children,
        // then 2 and 3 further down.
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636014), CommandCategory.Layout, 0, _hints));
        // Each Add*Entries call targets _sections.Last(), so it must stay directly after the Add
        // of its section.
        AddLayoutEntries(_sections.Last());
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032635911), CommandCategory.Navigation, 0, _hints));
        AddNavigationEntries(_sections.Last());
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032635968), CommandCategory.Shortcuts, 0, _hints));
        AddShortcutEntries(_sections.Last());
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636375), CommandCategory.File, 0, _hints));
        AddFileEntries(_sections.Last());
        // Open and Save become children of the File section, because _sections.Last() still points
        // at it here.
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636359), CommandCategory.Open, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636415), CommandCategory.Save, 1, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636311), CommandCategory.Edit, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636295), CommandCategory.View, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636343), CommandCategory.Move, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636327), CommandCategory.Supports, 0, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636252), CommandCategory.SupportGenerationBasic, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636283), CommandCategory.SupportGenerationAdvanced, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636191), CommandCategory.SupportEditing, 1, _hints));
        // GetChildren().Last() selects the SupportEditing child just added, not the Supports
        // section itself.
        AddSupportEditingEntries(_sections.Last().GetChildren().Last());
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636211), CommandCategory.Mesh, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636195), CommandCategory.Slice, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636626), CommandCategory.Job, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032636611), CommandCategory.Help, 0, _hints));
        _sections.Add(new SettingNode(EncodedStringTable.LookupString(-2032493390), CommandCategory.Configuration, 0, _hints));
        AddConfigurationEntries(_sections.Last());
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032486225), CommandCategory.General, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032633261), CommandCategory.Viewport, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032466370), CommandCategory.ToolBelt, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032472651), CommandCategory.Appearance, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032452432), CommandCategory.PrintChecks, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032461335), CommandCategory.Slicing, 1, _hints));
        _sections.Last().GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032486762), CommandCategory.Graphics, 1, _hints));
        SettingNode machines;
        // Assigning inside the Add keeps a reference to the Machines node, so its children can be
        // attached without another Last() lookup.
        _sections.Last().GetChildren().Add(machines = new SettingNode(EncodedStringTable.LookupString(-2032513212), CommandCategory.Machines, 1, _hints));
        machines.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636659), CommandCategory.MachineBuildPlatform, 2, _hints));
        machines.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636646), CommandCategory.MachineSupportProfiles, 2, _hints));
        SettingNode printProfiles;
        machines.GetChildren().Add(printProfiles = new SettingNode(EncodedStringTable.LookupString(-2032636575), CommandCategory.MachinePrintProfiles, 2, _hints));
        // Runs before the five level-3 children are attached; it works on the node's entries.
        AddPrintProfileEntries(printProfiles);
        printProfiles.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636594), CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, 3, _hints));
        printProfiles.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636497), CommandCategory.MachinePrintProfilesDLP, 3, _hints));
        printProfiles.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636486), CommandCategory.MachinePrintProfilesSLA, 3, _hints));
        printProfiles.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636539), CommandCategory.MachinePrintProfilePreProcessing, 3, _hints));
        printProfiles.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636433), CommandCategory.MachinePrintProfilesPostProcessing, 3, _hints));
        machines.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636429), CommandCategory.MachineCalibration, 2, _hints));
        machines.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636459), CommandCategory.MachineSliceSetup, 2, _hints));
        machines.GetChildren().Add(new SettingNode(EncodedStringTable.LookupString(-2032636889), CommandCategory.MachineWorkflow, 2, _hints));
        // The first section, Layout, is flagged hidden, but the loop below still passes it to
        // WriteSummary and WriteDetails like every other top-level node.
        _sections[0].SetIsHidden(true);
        // Only _sections entries are iterated here, each writing into both builders in list order.
        foreach (SettingNode item in _sections)
        {
            item.WriteSummary(_summary);
            item.WriteDetails(_details);
        }
        // Four placeholders are replaced in turn: summary, details, the name of
        // CommandCategory.Layout and the palette's style sheet. string.Replace swaps every
        // occurrence and leaves the text unchanged when a placeholder is absent.
        string text = _template.Replace(EncodedStringTable.LookupString(-2032636874), _summary.ToString());
        text = text.Replace(EncodedStringTable.LookupString(-2032636921), _details.ToString());
        text = text.Replace(EncodedStringTable.LookupString(-2032636909), CommandCategory.Layout.ToString());
        text = text.Replace(EncodedStringTable.LookupString(-2032636802), ColorPalette.GetStyleSheet());
        string text2 = string.Empty;
        // The palette logo is encoded to PNG in memory, converted to Base64 and wrapped between
        // two looked-up strings. The result replaces a fifth placeholder, so the image data ends
        // up inside the written file.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            ColorPalette.GetLogoImage().Encode(SKEncodedImageFormat.Png, 100).SaveTo(memoryStream);
            string text3 = Convert.ToBase64String(memoryStream.ToArray());
            text2 = EncodedStringTable.LookupString(-2032477336) + text3 + EncodedStringTable.LookupString(-2032636854);
        }
        text = text.Replace(EncodedStringTable.LookupString(-2032636745), text2);
        File.WriteAllText(GetManualPath(), text);
        // Resetting the working state frees the builders and keeps the next call from appending to
        // old sections or hints.
        _summary = null;
        _details = null;
        _sections = new List<SettingNode>();
        _hints = new List<ToolbarHintAttribute>();
    }

    /// <summary>
    /// Scans every type of Assembly.GetCallingAssembly(), the assembly of the method that called
    /// this one. Only the first ToolbarHintAttribute on a type counts, and inherited attributes are
    /// ignored. For SupportProfile, PelleRia, Machine and PrintProfile, the public properties are
    /// scanned too, and each property's first hint is added without filtering. Hints are appended
    /// in type enumeration order.
    /// </summary>
    private void CollectHints()
    {
        foreach (Type type in Assembly.GetCallingAssembly().GetTypes())
        {
            object[] customAttributes = type.GetCustomAttributes(typeof(ToolbarHintAttribute), inherit: false);
            if (customAttributes != null && customAttributes.Length != 0)
            {
                ToolbarHintAttribute hint = customAttributes[0] as ToolbarHintAttribute;
                // A hint on a command type is kept only when a registered element of exactly
                // that type exists and is expanded (the other layer's commands carry the same
                // attribute as [ImageAttribute] and are none). The attribute object is modified in
                // place, so its icon, title and shortcut reflect the live element.
                if (type.IsSubclassOf(typeof(CommandBase)))
                {
                    // Matching uses exact runtime type equality, so elements of a subclass do not
                    // match, and the first matching element wins.
                    ElementBase2 element = AppHost.GetAllElements().Where((ElementBase2 candidate) => candidate.GetType().Equals(type)).FirstOrDefault();
                    if (element != null && element.IsExpanded())
                    {
                        // The attribute's icon is replaced only when GetIcon returns an SKBitmap;
                        // otherwise it keeps what it had.
                        if (element.GetIcon(16) is SKBitmap icon)
                        {
                            hint.Icon = icon;
                        }
                        hint.Title = element.GetTag();
                        // A shortcut of 0 leaves the attribute's existing Shortcut text unchanged.
                        if (element.GetKeyboardShortCut() != 0)
                        {
                            hint.Shortcut = KeyExtensions.ToKeyString(element.GetKeyboardShortCut());
                        }
                        _hints.Add(hint);
                    }
                }
                else
                {
                    // Hints on types that are not CommandBase subclasses are kept with no element
                    // check.
                    _hints.Add(hint);
                }
            }
            // These checks do not depend on the attribute test above, so a settings class's
            // properties are scanned whether or not the class itself carries a hint.
            if (type.Equals(typeof(SupportProfile)))
            {
                PropertyInfo[] properties = typeof(SupportProfile).GetProperties();
                foreach (PropertyInfo propertyInfo in properties)
                {
                    object[] customAttributes2 = propertyInfo.GetCustomAttributes(typeof(ToolbarHintAttribute), inherit: false);
                    if (customAttributes2 != null && customAttributes2.Length != 0 && customAttributes2[0] is ToolbarHintAttribute supportHint)
                    {
                        _hints.Add(supportHint);
                    }
                }
            }
            if (type.Equals(typeof(PelleRia)))
            {
                PropertyInfo[] properties = typeof(PelleRia).GetProperties();
                foreach (PropertyInfo propertyInfo2 in properties)
                {
                    object[] customAttributes3 = propertyInfo2.GetCustomAttributes(typeof(ToolbarHintAttribute), inherit: false);
                    if (customAttributes3 != null && customAttributes3.Length != 0 && customAttributes3[0] is ToolbarHintAttribute settingsHint)
                    {
                        _hints.Add(settingsHint);
                    }
                }
            }
            if (type.Equals(typeof(Machine)))
            {
                PropertyInfo[] properties = typeof(Machine).GetProperties();
                foreach (PropertyInfo propertyInfo3 in properties)
                {
                    object[] customAttributes4 = propertyInfo3.GetCustomAttributes(typeof(ToolbarHintAttribute), inherit: false);
                    if (customAttributes4 != null && customAttributes4.Length != 0 && customAttributes4[0] is ToolbarHintAttribute machineHint)
                    {
                        _hints.Add(machineHint);
                    }
                }
            }
            // For every other type this continue skips the PrintProfile property scan, the last
            // step of the loop body.
            if (!type.Equals(typeof(PrintProfile)))
            {
                continue;
            }
            PropertyInfo[] properties2 = typeof(PrintProfile).GetProperties();
            foreach (PropertyInfo propertyInfo4 in properties2)
            {
                object[] customAttributes5 = propertyInfo4.GetCustomAttributes(typeof(ToolbarHintAttribute), inherit: false);
                if (customAttributes5 != null && customAttributes5.Length != 0 && customAttributes5[0] is ToolbarHintAttribute printHint)
                {
                    _hints.Add(printHint);
                }
            }
        }
    }

    /// <summary>
    /// Adds ten fixed title/text pairs to the first section, which GenerateManual flags hidden.
    /// </summary>
    private void AddLayoutEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032636789), EncodedStringTable.LookupString(-2032636699)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032637359), EncodedStringTable.LookupString(-2032637273)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032466110), EncodedStringTable.LookupString(-2032637622)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032637778), EncodedStringTable.LookupString(-2032637766)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032638440), EncodedStringTable.LookupString(-2032638358)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032638722), EncodedStringTable.LookupString(-2032638770)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032639069), EncodedStringTable.LookupString(-2032639095)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032639335), EncodedStringTable.LookupString(-2032639249)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032639764), EncodedStringTable.LookupString(-2032639748)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032656823), EncodedStringTable.LookupString(-2032656815)));
    }

    private void AddNavigationEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032656702), EncodedStringTable.LookupString(-2032656682)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032656939), EncodedStringTable.LookupString(-2032657352)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032657623), EncodedStringTable.LookupString(-2032657651)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032657845), EncodedStringTable.LookupString(-2032657748)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032658072), EncodedStringTable.LookupString(-2032658049)));
    }

    /// <summary>
    /// Starts with one fixed entry whose title uses the same string key as the General
    /// configuration child. It then tries one entry per group in AppHost.CommandGroups.
    /// </summary>
    private void AddShortcutEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032486225), EncodedStringTable.LookupString(-2032658289)));
        foreach (CommandGroup item in AppHost.CommandGroups)
        {
            AddShortcutGroup(node, item.GetElements(), item.GetName());
        }
    }

    /// <summary>
    /// Builds the group's text from a looked-up prefix, then one line per element with a non-zero
    /// shortcut (key string, separator, tag, newline), then a suffix. flag records whether any line
    /// was written, and without one the entry is dropped. Example: four elements, two with
    /// shortcuts, give a two-line block; a group with none adds nothing.
    /// </summary>
    private void AddShortcutGroup(SettingNode node, List<ElementBase2> elements, string title)
    {
        string text = EncodedStringTable.LookupString(-2032658498);
        bool flag = false;
        foreach (ElementBase2 element in elements)
        {
            if (element.GetKeyboardShortCut() != 0)
            {
                text = text + KeyExtensions.ToKeyString(element.GetKeyboardShortCut()) + EncodedStringTable.LookupString(-2032658510) + element.GetTag() + Environment.NewLine;
                flag = true;
            }
        }
        text += EncodedStringTable.LookupString(-2032658555);
        if (flag)
        {
            node.GetEntries().Add(new DocumentationEntry(title, text));
        }
    }

    /// <summary>
    /// Three fixed entries for the File section, added before its Open and Save children are
    /// attached.
    /// </summary>
    private void AddFileEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032658534), EncodedStringTable.LookupString(-2032658445)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032658695), EncodedStringTable.LookupString(-2032658749)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032659226), EncodedStringTable.LookupString(-2032659668)));
    }

    /// <summary>
    /// Four fixed entries, applied to the SupportEditing child of Supports.
    /// </summary>
    private void AddSupportEditingEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032659859), EncodedStringTable.LookupString(-2032659849)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032660434), EncodedStringTable.LookupString(-2032660426)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032660677), EncodedStringTable.LookupString(-2032660736)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032660869), EncodedStringTable.LookupString(-2032660906)));
    }

    /// <summary>
    /// Two fixed entries; the first reuses the Configuration section's title string key.
    /// </summary>
    private void AddConfigurationEntries(SettingNode node)
    {
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032493390), EncodedStringTable.LookupString(-2032661224)));
        node.GetEntries().Add(new DocumentationEntry(EncodedStringTable.LookupString(-2032661033), EncodedStringTable.LookupString(-2032661497)));
    }

    /// <summary>
    /// Insert at index 0 instead of Add places this entry first, whatever the node already held.
    /// Its title shares the General string key.
    /// </summary>
    private void AddPrintProfileEntries(SettingNode node)
    {
        node.GetEntries().Insert(0, new DocumentationEntry(EncodedStringTable.LookupString(-2032486225), EncodedStringTable.LookupString(-2032661518)));
    }
}
