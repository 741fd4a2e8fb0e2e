/*
 * Lets the user edit a machine's G-code export settings: the start, per-layer and end templates,
 * the output file name, the line ending and the line format. The constructor creates every
 * control, and InitializeLayout arranges them and creates the three template boxes. Only then are
 * the boxes filled from the machine. Nothing is written back until ApplyToMachine runs, either
 * from the OK handler or at the start of a test export. Validate parses each non-blank template
 * line on its own and shows a text report. Test export writes a real G-code file built from a
 * user-chosen number of identical slices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore;
using FCore.pelleria;
using FCore.slicer.creationworkshop;
using FCore.fjobV2.machineexportfiles.gcode_zaxis;
internal sealed class GCodeExportPage : PanelBase
{
    private Machine machine;
    private List<string> extraKeywords;
    private System.Windows.Forms.TextBox startGCodeBox;
    private System.Windows.Forms.TextBox layerGCodeBox;
    private System.Windows.Forms.TextBox endGCodeBox;
    private IFrameSettings mainLayout;
    private IFrameSettings fileSettingsLayout;
    private IFrameSettings buttonLayout;
    private LabelControl fileSettingsGroup;
    private IOptionItem fileNameItem;
    private EnumSelector<GCodeEndOfLineChar> lineEndingSelector;
    private Button2 firstButton;
    private Button2 secondButton;
    private Button2 thirdButton;
    private IFrameSettings gcodeLayout;
    private IOptionItem lineFormatItem;
    private IOptionItem additionalItem;

    /// <summary>
    /// Creates the editors for the machine's templates and fills them from the machine. The
    /// extra keywords are the variable names of Machine and PrintProfile the templates may use.
    /// </summary>
    public GCodeExportPage(IPrintMachine window, Machine machine)
        : base(window, LocalizedStrings.ResourceText034(), true, true, false)
    {
        this.machine = machine;
        // Built before InitializeLayout runs, because that method appends these names to the
        // keyword lists of the template boxes. Distinct drops a name that appears more than once
        // across the groups of both types.
        extraKeywords = new ReportBuilder(typeof(Machine), typeof(PrintProfile)).Groups
            .SelectMany(g => g.Items).Select(x => x.GetSource()).Distinct().ToList();
        mainLayout = AppStartup.Controls.CreateFrame(null);
        fileSettingsLayout = AppStartup.Controls.CreateFrame(null);
        buttonLayout = AppStartup.Controls.CreateFrame(null);
        gcodeLayout = AppStartup.Controls.CreateFrame(null);
        fileSettingsGroup = AppStartup.Controls.CreateGroup(LocalizedStrings.ResourceText034());
        fileNameItem = AppStartup.Controls.CreateNamedItem("GcodeFilename");
        lineEndingSelector = AppStartup.Controls.CreateEnumSelector<GCodeEndOfLineChar>("GCodeLineEnding", string.Empty);
        lineFormatItem = AppStartup.Controls.CreateNamedItem("GCodeLineFormat");
        additionalItem = AppStartup.Controls.CreateNamedItem("Keywords");
        firstButton = AppStartup.Controls.CreateButton(OnValidateClicked, "Validate");
        secondButton = AppStartup.Controls.CreateButton(OnTestExportClicked, "Test export");
        thirdButton = AppStartup.Controls.CreateButton(OnHelpClicked, "Help");
        // Must run before the assignments below, since startGCodeBox, layerGCodeBox and
        // endGCodeBox are only created inside it.
        InitializeLayout();
        startGCodeBox.Text = machine.GCodeStart ?? string.Empty;
        layerGCodeBox.Text = machine.GCodeLayer ?? string.Empty;
        endGCodeBox.Text = machine.GCodeEnd ?? string.Empty;
        fileNameItem.SetTitle(machine.GcodeFilename ?? string.Empty);
        lineEndingSelector.SetSelectedEnum(machine.GCodeLineEnding);
        lineFormatItem.SetTitle(machine.GCodeLineFormat ?? string.Empty);
        // Shows the extra keywords as one comma-separated line, for example "A, B, C", so the user
        // can see which names the templates may use.
        additionalItem.SetTitle(string.Join(", ", extraKeywords));
    }
    
    private void InitializeLayout()
    {
        BuildButtons(true);
        LanguageControl.SetPriority(1000);
        // Each box gets the reserved template names followed by the machine and profile names.
        // ToArray is called once per box, so each box receives its own array.
        var keywords = GcodeTemplate.ReservedNames.ToList();
        keywords.AddRange(extraKeywords);
        startGCodeBox = AppStartup.Controls.CreateStringListBox(keywords.ToArray());
        layerGCodeBox = AppStartup.Controls.CreateStringListBox(keywords.ToArray());
        endGCodeBox = AppStartup.Controls.CreateStringListBox(keywords.ToArray());
        // Each SetValues call gives one value per item in the rows added by the ApplyValues calls
        // that follow it. Here there are two values, for the settings group and the button column.
        mainLayout.SetValues(new float[] { 80f, 20.0f });
        fileSettingsLayout.SetValues(new float[] { 30f, 70.0f });
        fileSettingsLayout.ApplyValues(new object[] { LocalizedStrings.ResourceText034(), fileNameItem });
        fileSettingsLayout.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032498598(), lineEndingSelector });
        fileSettingsGroup.SetGroupContent(fileSettingsLayout);
        buttonLayout.SetValues(new float[] { 100.0f });
        buttonLayout.ApplyValues(new object[] { firstButton });
        buttonLayout.ApplyValues(new object[] { secondButton });
        buttonLayout.ApplyValues(new object[] { thirdButton });
        mainLayout.ApplyValues(new object[] { fileSettingsGroup, buttonLayout });
        gcodeLayout.SetValues(new float[] { 15f, 85f });
        // Only the start and end boxes get a fixed height of 100; the layer box keeps its default
        // height.
        startGCodeBox.SetBoxHeight(100);
        endGCodeBox.SetBoxHeight(100);
        gcodeLayout.ApplyValues(new object[] { LocalizedStrings.ResourceText248(), startGCodeBox });
        gcodeLayout.ApplyValues(new object[] { LocalizedStrings.LocalizedText1253(), layerGCodeBox });
        gcodeLayout.ApplyValues(new object[] { LocalizedStrings.ResourceText246(), endGCodeBox });
        gcodeLayout.ApplyValues(new object[] { LocalizedStrings.ResourceText039(), lineFormatItem });
        gcodeLayout.ApplyValues(new object[] { LocalizedStrings.LocalizedText050(), additionalItem });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { mainLayout, gcodeLayout, PreviewControl });
    }
    
    private void OnHelpClicked(object sender, EventArgs e)
    {
        AppHost.lsk.abkm(EncodedStringTable.LookupString(-2032652003));
    }
    
    protected override void OnShown(object sender, EventArgs e)
    {
        // The page's OK handler (PanelBase pairs it with OnHidden, which Cancel runs): OK copies the
        // editors' text into the machine.
        ApplyToMachine();
    }
    
    /// <summary>
    /// Left empty so that Cancel leaves the machine unchanged, because the editors only reach the
    /// machine through ApplyToMachine.
    /// </summary>
    protected override void OnHidden(object sender, EventArgs e)
    {
    }
    
    /// <summary>
    /// Copies every editor into the machine. The template text has its newlines normalized, and an
    /// empty file name is replaced by the default from ResolveFileName. The line format is stored
    /// exactly as typed.
    /// </summary>
    private void ApplyToMachine()
    {
        machine.GCodeStart = XmlAndTextHelper.NormalizeNewLines(startGCodeBox.GetBoxText());
        machine.GCodeLayer = XmlAndTextHelper.NormalizeNewLines(layerGCodeBox.GetBoxText());
        machine.GCodeEnd = XmlAndTextHelper.NormalizeNewLines(endGCodeBox.GetBoxText());
        machine.GcodeFilename = ResolveFileName();
        machine.GCodeLineEnding = lineEndingSelector.GetSelectedOption();
        machine.GCodeLineFormat = lineFormatItem.GetTitle();
    }
    
    private void OnValidateClicked(object sender, EventArgs e)
    {
        var templates = new List<GcodeTemplate>();
        // Blank lines are dropped by RemoveEmptyEntries, so they are neither validated nor listed.
        // Each remaining line becomes one template, kept in start, layer, end order for the
        // report.
        var startLines = startGCodeBox.GetBoxText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        var layerLines = layerGCodeBox.GetBoxText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        var endLines = endGCodeBox.GetBoxText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var line in startLines)
        {
            templates.Add(new GcodeTemplate(line));
        }
        foreach (var line in layerLines)
        {
            templates.Add(new GcodeTemplate(line));
        }
        foreach (var line in endLines)
        {
            templates.Add(new GcodeTemplate(line));
        }
        // The two counts are independent queries, so one line can add to both. For example, one
        // unparsable line plus one line with a bad expression gives 1 and 1, and the summary takes
        // the second branch below.
        var errorCount = templates.Where(template => !template.IsValid()).Count();
        var unmatchedCount = templates.Where(template => !template.ExpressionsOk).Count();
        var report = EncodedStringTable.LookupString(-2032651931) + LocalizedStrings.LocalizedText328() + EncodedStringTable.LookupString(-2032651919) + Environment.NewLine + Environment.NewLine;
        report = report + LocalizedStrings.ResourceText047().ToUpper() + EncodedStringTable.LookupString(-2032513939) + Environment.NewLine;
        report = report + errorCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText043() + Environment.NewLine;
        report = report + unmatchedCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText031() + Environment.NewLine;
        if ((errorCount + unmatchedCount) == 0)
        {
            report = report + LocalizedStrings.ResourceText037() + Environment.NewLine + Environment.NewLine;
        }
        else
        {
            report = report + LocalizedStrings.ResourceText033() + Environment.NewLine + Environment.NewLine;
        }
        // Each line gets its own block showing its text. An invalid line then shows its parse
        // error. A valid line shows its command count and then the result of its expression check.
        // The expression check is reported only for valid lines.
        foreach (var template in templates)
        {
            report = report + LocalizedStrings.ResourceText038().ToUpper() + EncodedStringTable.LookupString(-2032513939) + template.GetText() + Environment.NewLine;
            if (!template.IsValid())
            {
                report = report + LocalizedStrings.ResourceText042().ToUpper() + EncodedStringTable.LookupString(-2032513939) + template.GetError() + Environment.NewLine;
            }
            else
            {
                report = report + LocalizedStrings.ResourceText044().ToUpper() + EncodedStringTable.LookupString(-2032513250) + template.GetCommands().Count + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText041() + EncodedStringTable.LookupString(-2032509569) + Environment.NewLine;
                if (!template.ExpressionsOk)
                {
                    report = report + LocalizedStrings.ResourceText030().ToUpper() + EncodedStringTable.LookupString(-2032513939) + Environment.NewLine + template.ExpressionErrors;
                }
                else
                {
                    report = report + LocalizedStrings.ResourceText032().ToUpper() + Environment.NewLine;
                }
            }
            report += Environment.NewLine;
        }
        // The whole report is shown as read-only text in an 800 by 600 window.
        new ProgressPanel(800, 600, LocalizedStrings.ResourceText034(), report, null).ShowWindow();
    }
    
    private void OnTestExportClicked(object sender, EventArgs e)
    {
        // Runs first so the export below reads the current editor text from the machine. As a
        // result, the edits are committed to the machine even if the user then cancels the count
        // or save dialog.
        ApplyToMachine();
        var countDialog = new OptionRow(LocalizedStrings.ResourceText119(), EncodedStringTable.LookupString(-2032651944));
        countDialog.ShowWindow();
        if (!countDialog.IsChecked())
        {
            return;
        }
        string countText = countDialog.GetLabel();
        if (string.IsNullOrEmpty(countText))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498746());
            return;
        }
        int sliceCount;
        // A non-numeric count goes to the error at the else branch. A count of zero or less
        // passes, but the loop then adds no slices.
        if (int.TryParse(countText, out sliceCount))
        {
            var saveDialog = AppStartup.DialogService.CreateSession();
            saveDialog.Append(EncodedStringTable.LookupString(-2032512465), EncodedStringTable.LookupString(-2032651950));
            saveDialog.SetName(ResolveFileName());
            if (saveDialog.IsOpen())
            {
                GCodeWriter writer = new GCodeWriter(false);
                var job = new FCore.slicer.SliceJob(SceneState.GetSliceableParts(true), SceneState.GetSliceableLinkedCopies());
                job.Slices = [];
                for (int index = 0; index < sliceCount; index++)
                {
                    // Every slice gets the same fixed file name, layer height and white pixel
                    // count, so only sliceCount changes the size of the output.
                    FCore.slicer.Slice slice = new FCore.slicer.Slice() { filename = EncodedStringTable.LookupString(-2032651869), layerheight = EncodedStringTable.LookupString(-2032651854), white_pixel_count = 123456 };
                    job.Slices.Add(slice);
                }
                // Parses the templates just stored by ApplyToMachine. If any template fails to
                // parse, nothing is written.
                if (writer.ParseAndValidate(machine.GCodeStart, machine.GCodeLayer, machine.GCodeEnd))
                {
                    try
                    {
                        // Defaults to the machine's first print profile. First throws when the
                        // list is empty, and the catch below turns that into the generic export
                        // error. When this machine is the one currently in the scene, the scene's
                        // active profile is used instead.
                        var profile = machine.printprofiles.First();
                        if (SceneState.GetMachine() == machine)
                        {
                            profile = SceneState.GetPrintProfile();
                        }
                        writer.WriteGCodeFile(saveDialog.GetName(), job, machine, profile, new SliceBuildConfig(profile, machine));
                        // The confirmation lists the saved path, the machine name, the profile
                        // name and the slice count used.
                        AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2322() + EncodedStringTable.LookupString(-2032513939) + saveDialog.GetName() + Environment.NewLine + Environment.NewLine + LocalizedStrings.LocalizedText2032500163() + EncodedStringTable.LookupString(-2032513939) + Environment.NewLine + EncodedStringTable.LookupString(-2032504616) + machine.Name + Environment.NewLine + EncodedStringTable.LookupString(-2032504616) + profile.PName + Environment.NewLine + EncodedStringTable.LookupString(-2032504616) + sliceCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText312());
                    }
                    catch (Exception)
                    {
                        AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText049());
                    }
                }
                else
                {
                    AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText048());
                    return;
                }
            }
        }
        else
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498746());
        }
    }
    
    /// <summary>
    /// Used both for the save dialog's suggested name and for the value stored on the machine. It
    /// falls back to a fixed default name whenever the file name field is empty.
    /// </summary>
    public string ResolveFileName()
    {
        var fileName = EncodedStringTable.LookupString(-2032641567);
        if (!string.IsNullOrEmpty(fileNameItem.GetTitle()))
        {
            fileName = fileNameItem.GetTitle();
        }
        return fileName;
    }
}
