/*
 * Builds a help page from a text template and opens it, either in the default browser at a given
 * section or as a plain file. When help is requested, ShowHelp deletes any earlier page and calls
 * GenerateHelp. GenerateHelp collects ImageAttribute data by reflection, builds a fixed tree of
 * HelpNode sections, and has each root section write into an index builder and a body builder. It
 * then fills the template's placeholders with that text, the title and a base64-encoded logo, and
 * writes the result to the data directory. The builders, node list and attribute list are working
 * state for a single generation and are reset once the page is written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using FCore.code;
using FCore.pelleria;
using FCore.fservices.KeyService;

/// <summary>
/// Opens a local client webpage on the default browser
/// </summary>
internal sealed class HelpGenerator : CommandBase
{
    /// <summary>
    /// Index and body text for the page being built; they are created at the start of GenerateHelp
    /// and set to null after the file is written, so they hold text only during a generation.
    /// </summary>
    private StringBuilder indexBuilder;
    private StringBuilder bodyBuilder;
    /// <summary>
    /// Root sections of the help tree; each is added at depth 0, and deeper sections hang off them
    /// through GetChildren.
    /// </summary>
    private List<HelpNode> nodes;
    /// <summary>
    /// Filled by CollectAttributes and passed to every HelpNode; it is replaced with an empty list
    /// after each generation, so repeated generations do not pile up duplicate attributes.
    /// </summary>
    private List<ImageAttribute> attributes = new List<ImageAttribute>();

    /// <summary>
    /// Template text whose placeholders GenerateHelp replaces one by one before writing the page.
    /// </summary>
    private string template = ResourceStrings.GetString(1582493663);

    /// <summary>
    /// Registers the command under a resource key and sets up its menu item; label and tooltip
    /// share one resource string.
    /// </summary>
    public HelpGenerator() : base(ResourceStrings.GetString(1582520644))
    {
        // Configure the menu item
        AssignLabel(ResourceStrings.GetString(1582553777));
        AssignTooltip(ResourceStrings.GetString(1582553777));
        // The command is bound to Ctrl+F1.
        AssignShortcut(FKey.F1 | FKey.Control);
        AssignItemType(typeof(EditorTool));
        AssignCategory(ResourceStrings2.llj());
    }

    /// <summary>
    /// Returns the same resource value as GetDescriptionText.
    /// </summary>
    public override string Code()
    {
        return ResourceStrings2.llk();
    }

    public override string GetDescriptionText()
    {
        return ResourceStrings2.llk();
    }

    /// <summary>
    /// Public entry for opening help at a given section; the argument is appended to the help file
    /// path to form the browser URL.
    /// </summary>
    public void OpenHelp(string sectionSearchUrl)
    {
        ShowHelp(sectionSearchUrl);
    }

    /// <summary>
    /// A non-empty value from ThemeConfig.GetEmptyText is opened as a file in place of the
    /// generated page, and generation is skipped; otherwise the page is generated and opened with
    /// no section.
    /// </summary>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        if (!string.IsNullOrEmpty(ThemeConfig.GetEmptyText()))
            FileLauncher.OpenFile(ThemeConfig.GetEmptyText(), null);
        else
            ShowHelp(null);
    }

    /// <summary>
    /// Regenerates the page, then opens it: through the browser when a section is given, so the URL
    /// can carry the section, and as a plain file otherwise.
    /// </summary>
    private void ShowHelp(string sectionSearchUrl)
    {
        try
        {
            // The existing page is deleted first, so the check below always leads to a fresh
            // GenerateHelp and the page shows the commands and shortcuts registered at that
            // moment.
            if (File.Exists(GetHelpFilePath())) File.Delete(GetHelpFilePath());

            if (!File.Exists(GetHelpFilePath()))
                GenerateHelp();
        }
        catch (Exception exception)
        {
            // Any failure while deleting or generating is logged with its message, and nothing is
            // opened.
            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings.GetString(1582495073) + exception.Message);
            return;
        }

        // Checked again because generation can complete without an exception and still leave no
        // file; that case is logged below with the path.
        if (File.Exists(GetHelpFilePath()))
        {
            if (!string.IsNullOrEmpty(sectionSearchUrl))
            {
                // The URL joins the file path, a resource separator and the section, turns
                // backslashes into forward slashes (C:\data\help becomes C:/data/help) and then
                // escapes shell-special characters.
                var url = ResourceStrings.GetString(1582495036) + EscapeCommandArgument((GetHelpFilePath() + ResourceStrings.GetString(1582495021) + sectionSearchUrl).Replace('\\', '/'));
                try
                {
                    ProcessStartInfo processStartInfo = new();
                    processStartInfo.UseShellExecute = true;
                    // With UseShellExecute set, the resource file name is resolved by the shell,
                    // and the escaped URL is passed as its argument.
                    processStartInfo.FileName = ResourceStrings.GetString(1582495015);
                    processStartInfo.Arguments = url;
                    Process.Start(processStartInfo);
                }
                catch (Win32Exception)
                {
                    FileLauncher.OpenFile(GetHelpFilePath(), null); // if no default browser is known, skip to showing the file directly
                }
            }
            else
            {
                // Without a section there is nothing to append to the path, so the file is opened
                // directly.
                FileLauncher.OpenFile(GetHelpFilePath(), null);
            }
        }
        else
        {
            // Logs the expected path, so a missing page can be traced to the data directory.
            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.lln() + ResourceStrings.GetString(1582503020) + GetHelpFilePath());
        }
    }

    /// <summary>
    /// Puts a caret before each of &amp; | &lt; &gt; ^, the escape style of the Windows command
    /// shell. For example, a&amp;b^c becomes a^&amp;b^^c; every other character is copied
    /// unchanged, and an empty string gives an empty string.
    /// </summary>
    private static string EscapeCommandArgument(string value)
    {
        var builder = new StringBuilder(value.Length);
        foreach (var character in value)
        {
            if ("&|<>^".IndexOf(character) >= 0)
                builder.Append('^');
            builder.Append(character);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Plain concatenation with no separator added, so the resource suffix must supply any
    /// separator that the data directory path lacks.
    /// </summary>
    private string GetHelpFilePath()
    {
        return AppHost.GetDataDirectory() + ResourceStrings.GetString(1582495190);
    }

    /// <summary>
    /// Builds the whole page. CollectAttributes has to run before any HelpNode is created, because
    /// every node receives the attributes list. The roots are added in display order; a node that
    /// needs entries gets them right after it is added, through nodes.Last().
    /// </summary>
    private void GenerateHelp()
    {
        // Initialize the documentation nested json
        indexBuilder = new StringBuilder();
        bodyBuilder = new StringBuilder();
        nodes = new List<HelpNode>();

        // Navigate user parameters and create a list of it
        CollectAttributes();

        // Populate the layout tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495174), SettingsPage.Layout, 0, attributes));
        // nodes.Last() is the node just added, so the entries go into that section and not into an
        // earlier one.
        AddLayoutEntries(nodes.Last());

        // Populate the navigation tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495215), SettingsPage.Navigation, 0, attributes));
        AddNavigationEntries(nodes.Last());

        // Populate the shortcuts tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495124), SettingsPage.Shortcuts, 0, attributes));
        AddShortcutEntries(nodes.Last());

        // Populate the file tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495167), SettingsPage.File, 0, attributes));
        AddFileEntries(nodes.Last());

        // Add other file sections as child nodes
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495151), SettingsPage.Open, 1, attributes));
        // Child sections use depth 1, one level below their root; grandchildren further down use 2
        // and 3.
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495319), SettingsPage.Save, 1, attributes));

        // Populate the edit tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495359), SettingsPage.Edit, 0, attributes));

        // Populate the view tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495343), SettingsPage.View, 0, attributes));

        // Populate the move tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495263), SettingsPage.Move, 0, attributes));

        // Populate the supports tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495247), SettingsPage.Supports, 0, attributes));

        // Add other support sections as child nodes
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495288), SettingsPage.SupportGenerationBasic, 1, attributes));
        // The supports root gets three child sections here, and only the last of them receives
        // entries.
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495451), SettingsPage.SupportGenerationAdvanced, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495479), SettingsPage.SupportEditing, 1, attributes));

        // Last() on the children is the support-editing node just added, so AddSupportEntries
        // fills that child and not the supports root.
        var supportEditingNode = nodes.Last().GetChildren().Last();
        AddSupportEntries(supportEditingNode);

        // Populate the mesh tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495459), SettingsPage.Mesh, 0, attributes));

        // Populate the slice tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495379), SettingsPage.Slice, 0, attributes));

        // Populate the job tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495362), SettingsPage.Job, 0, attributes));

        // Populate the help tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582495411), SettingsPage.Help, 0, attributes));

        // Populate the configuration tree
        nodes.Add(new HelpNode(ResourceStrings.GetString(1582545960), SettingsPage.Configuration, 0, attributes));
        // This is called before the child sections are added, so the configuration entries belong
        // to the root itself.
        AddConfigurationEntries(nodes.Last());

        // Add other configuration sections as child nodes
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582554936), SettingsPage.General, 1, attributes));
        // Every configuration child shares the same attributes list as all other nodes.
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582490146), SettingsPage.Viewport, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582449439), SettingsPage.ToolBelt, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582541854), SettingsPage.Appearance, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582454219), SettingsPage.PrintChecks, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582445102), SettingsPage.Slicing, 1, attributes));
        nodes.Last().GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582553537), SettingsPage.Graphics, 1, attributes));
        // The machines node is kept in a variable because it takes its own depth-2 children after
        // being attached under configuration.
        var machinesNode = new HelpNode(ResourceStrings.GetString(1582502915), SettingsPage.Machines, 1, attributes);
        nodes.Last().GetChildren().Add(machinesNode);
        machinesNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495395), SettingsPage.MachineBuildPlatform, 2, attributes));
        machinesNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495566), SettingsPage.MachineSupportProfiles, 2, attributes));
        // The print-profile node is kept in a variable so it can receive entries and depth-3
        // children once it is attached.
        var machinePrintProfileNode = new HelpNode(ResourceStrings.GetString(1582495607), SettingsPage.MachinePrintProfiles, 2, attributes);
        machinesNode.GetChildren().Add(machinePrintProfileNode);
        // The entries are inserted before the depth-3 children are added; AddPrintProfileEntries
        // inserts at index 0, so its entry comes before any entries already present.
        AddPrintProfileEntries(machinePrintProfileNode);
        // Depth 3 marks these as children of the print-profile node, two levels below the
        // configuration root.
        machinePrintProfileNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495586), SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, 3, attributes));
        machinePrintProfileNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495549), SettingsPage.MachinePrintProfilesDLP, 3, attributes));
        machinePrintProfileNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495534), SettingsPage.MachinePrintProfilesSLA, 3, attributes));
        machinePrintProfileNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495707), SettingsPage.MachinePrintProfilePreProcessing, 3, attributes));
        machinePrintProfileNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495741), SettingsPage.MachinePrintProfilesPostProcessing, 3, attributes));
        machinesNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495713), SettingsPage.MachineCalibration, 2, attributes));
        machinesNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495627), SettingsPage.MachineSliceSetup, 2, attributes));
        machinesNode.GetChildren().Add(new HelpNode(ResourceStrings.GetString(1582495669), SettingsPage.MachineWorkflow, 2, attributes));

        // Expand the layout root node
        nodes[0].SetExpanded(true);

        // Convert the navigation tree to a string
        foreach (var t in nodes)
        {
            // Each root writes into both builders, so the index and the body follow the same root
            // order.
            t.WriteIndex(indexBuilder);
            t.WriteBody(bodyBuilder);
        }

        // Replace the index string
        var replace = template.Replace(ResourceStrings.GetString(1582495658), indexBuilder.ToString());

        // Replace the body string
        replace = replace.Replace(ResourceStrings.GetString(1582493781), bodyBuilder.ToString());
        // This placeholder gets the enum name of the Layout page, the same page as nodes[0], which
        // is the node set to expanded.
        replace = replace.Replace(ResourceStrings.GetString(1582493761), SettingsPage.Layout.ToString());
        // The page title comes from the theme configuration, not from a resource string.
        replace = replace.Replace(ResourceStrings.GetString(1582493810), ThemeConfig.GetTitleLabel());

        // Encode the logo and add it in the image tag
        var images = string.Empty;

        // The stream is released in the finally block, so it is freed even when encoding throws;
        // any exception still propagates to ShowHelp's catch.
        MemoryStream memory = new();
        try
        {
            // The logo is encoded as PNG with quality 100 into memory, so it can be embedded in
            // the page instead of being kept as a separate file.
            ThemeConfig.GetLogoBitmap().Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).SaveTo(memory);
            var returnValue = Convert.ToBase64String(memory.ToArray());
            // The base64 text is wrapped between two resource strings that form the image markup
            // for the placeholder below.
            images = ResourceStrings.GetString(1582528675) + returnValue + ResourceStrings.GetString(1582493726);
        }
        finally
        {
            memory.Dispose();
        }

        // Replace the results image string
        replace = replace.Replace(ResourceStrings.GetString(1582493733), images);

        // WriteAllText replaces any existing file at the path with the finished page.
        File.WriteAllText(GetHelpFilePath(), replace);

        // Working state is cleared only after a successful write; an exception before this point
        // leaves it as it was.
        indexBuilder = null;
        bodyBuilder = null;
        nodes = new List<HelpNode>();
        attributes = new List<ImageAttribute>();
    }

    /// <summary>
    /// Appends to the attributes list: for each type in the calling assembly, its first
    /// ImageAttribute, and, for four specific types, the first ImageAttribute of each of their
    /// public properties.
    /// </summary>
    private void CollectAttributes()
    {
        ImageAttribute topAttribute = null;
        foreach (var type in System.Reflection.Assembly.GetCallingAssembly().GetTypes())
        {
            // Inherited attributes are excluded, and only the first matching attribute of each
            // type is used.
            var customAttributeDatas = type.GetCustomAttributes(typeof(ImageAttribute), false);
            if (customAttributeDatas != null && customAttributeDatas.Length is not 0)
            {
                topAttribute = customAttributeDatas[0] as ImageAttribute;
                // IsSubclassOf is false for CommandBase itself, so only derived command types take
                // this branch.
                if (type.IsSubclassOf(typeof(CommandBase)))
                {
                    // Looks for a registered command whose runtime type is exactly this type; if
                    // there is none, the attribute is dropped.
                    var uiInstance = CommandRegistry.CollectAllCommands().Where(a => a.GetType().Equals(type)).FirstOrDefault();
                    // Commands that are unregistered or not visible contribute no attribute, while
                    // non-command types further down are always added.
                    if (uiInstance != null && uiInstance.IsVisible())
                    {
                        // A 16-pixel preview replaces the attribute's image only when one exists;
                        // otherwise the attribute keeps its own image.
                        var icon = uiInstance.GetPreviewImage(16);
                        if (icon is not null)
                            topAttribute.Image = icon;

                        topAttribute.Name = uiInstance.Title();
                        // The tag is set only for commands with a shortcut, so commands without
                        // one keep whatever tag the attribute already had.
                        if (uiInstance.Shortcut() != FKey.None)
                            topAttribute.Tag = EnumText.ToDisplayString(uiInstance.Shortcut());

                        attributes.Add(topAttribute);
                    }
                }
                else
                    attributes.Add(topAttribute);
            }

            // This check runs whether or not the type had an attribute, so one of these types can
            // add a type-level entry and property-level entries.
            if (type.Equals(typeof(SupportProfile)))
            {
                // GetProperties with no arguments returns only public properties, so non-public
                // ones never contribute attributes.
                var properties = typeof(SupportProfile).GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var propCustomAttributeDatas = propertyInfo.GetCustomAttributes(typeof(ImageAttribute), false);
                    if (propCustomAttributeDatas != null && propCustomAttributeDatas.Length is not 0)
                    {
                        var propAttribute = propCustomAttributeDatas[0] as ImageAttribute;
                        attributes.Add(propAttribute);
                    }
                }
            }

            // Same property scan as for SupportProfile, applied to PelleRia.
            if (type.Equals(typeof(PelleRia)))
            {
                var properties = typeof(PelleRia).GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var propCustomAttributeDatas = propertyInfo.GetCustomAttributes(typeof(ImageAttribute), false);
                    if (propCustomAttributeDatas != null && propCustomAttributeDatas.Length is not 0)
                    {
                        var propAttribute = propCustomAttributeDatas[0] as ImageAttribute;
                        attributes.Add(propAttribute);
                    }
                }
            }

            // Same property scan, applied to Machine.
            if (type.Equals(typeof(Machine)))
            {
                var properties = typeof(Machine).GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var propCustomAttributeDatas = propertyInfo.GetCustomAttributes(typeof(ImageAttribute), false);
                    if (propCustomAttributeDatas != null && propCustomAttributeDatas.Length is not 0)
                    {
                        var propAttribute = propCustomAttributeDatas[0] as ImageAttribute;
                        attributes.Add(propAttribute);
                    }
                }
            }

            // Same property scan, applied to PrintProfile.
            if (type.Equals(typeof(PrintProfile)))
            {
                var properties = typeof(PrintProfile).GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var propCustomAttributeDatas = propertyInfo.GetCustomAttributes(typeof(ImageAttribute), false);
                    if (propCustomAttributeDatas != null && propCustomAttributeDatas.Length is not 0)
                    {
                        var propAttribute = propCustomAttributeDatas[0] as ImageAttribute;
                        attributes.Add(propAttribute);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds ten fixed title and description pairs to the layout section, in the order written.
    /// </summary>
    private void AddLayoutEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582493913), ResourceStrings.GetString(1582493947)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582494215), ResourceStrings.GetString(1582494261)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582449347), ResourceStrings.GetString(1582494494)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582496770), ResourceStrings.GetString(1582496814)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582497356), ResourceStrings.GetString(1582497406)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582495986), ResourceStrings.GetString(1582495970)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582496049), ResourceStrings.GetString(1582496223)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582496463), ResourceStrings.GetString(1582496509)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582367936), ResourceStrings.GetString(1582367984)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582368287), ResourceStrings.GetString(1582368263)));
    }

    /// <summary>
    /// Adds five fixed title and description pairs to the navigation section.
    /// </summary>
    private void AddNavigationEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582368406), ResourceStrings.GetString(1582368394)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582368651), ResourceStrings.GetString(1582368684)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582366911), ResourceStrings.GetString(1582366883)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582367257), ResourceStrings.GetString(1582367232)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582367612), ResourceStrings.GetString(1582367597)));
    }

    /// <summary>
    /// Adds a general entry first, then one entry for each command group that has at least one
    /// shortcut.
    /// </summary>
    private void AddShortcutEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582554936), ResourceStrings.GetString(1582370013)));
        foreach (var toolbarSettings in CommandRegistry.CommandGroups)
        {
            AddToolbarEntries(uiElementCollection, toolbarSettings.GetItems(), toolbarSettings.GetToolbarName());
        }
    }

    /// <summary>
    /// Builds one entry for a command group. For example, with two commands where only Save has a
    /// shortcut, the description becomes the opening text, one line of shortcut, separator and
    /// Save, and the closing text. If no command has a shortcut, nothing is added.
    /// </summary>
    private void AddToolbarEntries(HelpNode uiElementCollection, List<CommandBase> uis, string name)
    {
        var descriptions = ResourceStrings.GetString(1582370098);
        var oneHadUiName = false;

        foreach (var ui in uis)
        {
            if (ui.Shortcut() != FKey.None)
            {
                // Each line is the shortcut's display text, a resource separator and the command
                // title, ended with the platform newline.
                descriptions = descriptions + EnumText.ToDisplayString(ui.Shortcut()) + ResourceStrings.GetString(1582370086) + ui.Title() + Environment.NewLine;
                oneHadUiName = true;
            }
        }

        // The closing text is appended even when no line was added, but the entry is then dropped
        // by the check below.
        descriptions += ResourceStrings.GetString(1582370267);

        if (oneHadUiName)
            uiElementCollection.GetEntries().Add(new HelpEntry(name, descriptions));
    }

    /// <summary>
    /// Adds three fixed entries to the file section.
    /// </summary>
    private void AddFileEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582370254), ResourceStrings.GetString(1582370273)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582370543), ResourceStrings.GetString(1582370449)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582369018), ResourceStrings.GetString(1582368896)));
    }

    /// <summary>
    /// Adds four fixed entries to the support-editing child section.
    /// </summary>
    private void AddSupportEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582369347), ResourceStrings.GetString(1582369381)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582369666), ResourceStrings.GetString(1582369706)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582372009), ResourceStrings.GetString(1582372180)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582372457), ResourceStrings.GetString(1582372362)));
    }

    /// <summary>
    /// The first entry's title uses the same resource key as the configuration root's title.
    /// </summary>
    private void AddConfigurationEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582545960), ResourceStrings.GetString(1582372684)));
        uiElementCollection.GetEntries().Add(new HelpEntry(ResourceStrings.GetString(1582372741), ResourceStrings.GetString(1582370901)));
    }

    /// <summary>
    /// Inserts at position 0, so this entry comes first; its title uses the same resource key as
    /// the general shortcut entry and the General child section.
    /// </summary>
    private void AddPrintProfileEntries(HelpNode uiElementCollection)
    {
        uiElementCollection.GetEntries().Insert(0, new HelpEntry(ResourceStrings.GetString(1582554936), ResourceStrings.GetString(1582371302)));
    }
}
