/*
 * Edits a machine's G-code templates for start, each layer and end, plus the output file name,
 * line ending and line format, and writes a test G-code file. build creates three code boxes that
 * offer ScriptTemplate.knownNames plus availableavars and lays them out with the buttons in
 * stretch panels. update_mch copies the editors into currentMachine; it runs on every primary
 * change and first thing in save. previewchanged parses each non-empty template line and shows a
 * bracket and parse report, while save builds a job of placeholder slices and passes it with
 * currentMachine to SliceWriter.ExportGCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
internal sealed partial class SliceExportPage : ChartViewBase
{ 
    /// <summary>
    /// The machine being edited; update_mch writes into it and save reads its templates and print
    /// profiles afterwards.
    /// </summary>
    private FCore.pelleria.Machine currentMachine;

    /// <summary>
    /// Appended after ScriptTemplate.knownNames in build; it must be non-null by then, as
    /// List.AddRange throws on a null argument.
    /// </summary>
    private List<string> availableavars;
    /// <summary>
    /// Code editors whose Heading() text is the template source: gcodestart for the start,
    /// gcodelayer for each layer, gcodeend for the end.
    /// </summary>
    private IHeadedItem gcodestart;
    private IHeadedItem gcodelayer;
    private IHeadedItem gcodeend;
    
    private IDisplaySettings boxmaintabstretch;
    private IDisplaySettings boxgcodepreviewtabstretch;
    private IDisplaySettings boxsavecancelstretch;
    
    private INamedItem mainpanel;
    
    private IToggleItem gcodefilename;
    private IEnumOption<FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar> gcodeeolattrib;
    
    private IImageItem button_previewgcode;
    private IImageItem button_save;
    private IImageItem button_cancel;
    
    private IDisplaySettings reflect2;
    private IToggleItem gcodelineformat;
    private IToggleItem exportstartingT;
    
    
    private void build()
    {
        // The chart is built before Model is sized and filled below.
        BuildChart(true);

        Model.SetWidth(1000);
        
        // ToList makes a new list, so AddRange leaves knownNames untouched.
        List<string> natalist = ScriptTemplate.knownNames.ToList();
        natalist.AddRange(availableavars);
        
        // Each ToArray call yields its own array, so the three boxes do not share one array
        // instance.
        gcodestart = AppHost.ControlToolkit.CreateCodeBox(natalist.ToArray());
        gcodelayer = AppHost.ControlToolkit.CreateCodeBox(natalist.ToArray());
        gcodeend = AppHost.ControlToolkit.CreateCodeBox(natalist.ToArray());
        
        // Each SetPalette array has one number per entry in the rows given to SetOptions: two here
        // for mainpanel and the button panel.
        boxmaintabstretch.SetPalette(new float[] { 80, 20 });
        
        // Two numbers again, matching the label-and-editor pairs added to this panel.
        boxgcodepreviewtabstretch.SetPalette(new float[] { 30, 70 });
        boxgcodepreviewtabstretch.SetOptions(new object[] { ResourceStrings2.ljg(), gcodefilename }); 
        boxgcodepreviewtabstretch.SetOptions(new object[] { ResourceStrings2.lct(), gcodeeolattrib }); 
        mainpanel.AddChild(boxgcodepreviewtabstretch);

        // A single number, as each of its three rows holds one button.
        boxsavecancelstretch.SetPalette(new float[] { 100 });
        boxsavecancelstretch.SetOptions(new object[] { button_previewgcode });
        boxsavecancelstretch.SetOptions(new object[] { button_save });
        boxsavecancelstretch.SetOptions(new object[] { button_cancel });
        
        // Filled only after mainpanel and the button panel are populated above.
        boxmaintabstretch.SetOptions(new object[] { mainpanel, boxsavecancelstretch });

        reflect2.SetPalette(new float[] { 15, 85 });

        // Only the start and end boxes get height 100; the layer box keeps its default.
        gcodestart.SetCodeBoxHeight(100);
        gcodeend.SetCodeBoxHeight(100);

        // Five label-and-editor rows, matching the two numbers in reflect2's palette.
        reflect2.SetOptions(new object[] { ResourceStrings2.lrh(), gcodestart });
        reflect2.SetOptions(new object[] { ResourceStrings2.mwv(), gcodelayer });
        reflect2.SetOptions(new object[] { ResourceStrings2.lrf(), gcodeend });
        reflect2.SetOptions(new object[] { ResourceStrings2.ljl(), gcodelineformat });
        reflect2.SetOptions(new object[] { ResourceStrings2.lvx(), exportstartingT });
        
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { boxmaintabstretch, reflect2, layout });
    }
    
    /// <summary>
    /// Opens a link whose address comes from the resource string table; sender and arguments are
    /// ignored.
    /// </summary>
    private void buildchanged(object rs438, EventArgs rs439)
    {
        CommandRegistry.WebLink.OpenLink(ResourceStrings.GetString(1582377679));
    }
    
    protected override void OnPrimaryChanged(object asender, EventArgs e)
    {
        // Every primary change pushes all editor values into currentMachine at once.
        update_mch();
    }	

    /// <summary>
    /// Secondary changes have no effect on this page.
    /// </summary>
    protected override void OnSecondaryChanged(object asender, EventArgs e)
    {
    }
    
    /// <summary>
    /// Copies every editor value back into currentMachine, so it has to run before anything reads currentMachine, as save
    /// does.
    /// </summary>
    private void update_mch()
    {
        // Each template text goes through GCodeText.NormalizeNewLines before it is stored on the machine.
        currentMachine.GCodeStart = GCodeText.NormalizeNewLines(gcodestart.Heading()); // GCode start
        currentMachine.GCodeLayer = GCodeText.NormalizeNewLines(gcodelayer.Heading()); //GCode layer split text
        currentMachine.GCodeEnd = GCodeText.NormalizeNewLines(gcodeend.Heading()); // GCode end
        // Uses GetFileName, so an empty file name box stores the default name rather than an empty
        // string.
        currentMachine.GcodeFilename = GetFileName();
        // Stores the enum value picked in the line-ending option.
        currentMachine.GCodeLineEnding = gcodeeolattrib.GetValue(); // gcode line ending
        currentMachine.GCodeLineFormat = gcodelineformat.Heading(); // gcode line format
    }
    
    /// <summary>
    /// Builds a text report on the three templates without touching currentMachine, then shows it
    /// in a window.
    /// </summary>
    private void previewchanged(object rs438, EventArgs rs439)
    {
        // Splits on Environment.NewLine only and drops empty entries, so blank lines are not
        // checked; with "\r\n" as NewLine, "G28\r\n\r\nG1 Z5" gives two ScriptTemplate entries.
        List<ScriptTemplate> lssa = gcodestart.Heading().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).
        Select(o => (new ScriptTemplate(o))).ToList();

        lssa.AddRange(gcodelayer.Heading().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).
        Select(o => (new ScriptTemplate(o))));

        lssa.AddRange(gcodeend.Heading().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).
        Select(o => (new ScriptTemplate(o))));
    
        string summary = ResourceStrings.GetString(1582377719) + ResourceStrings2.mga() + ResourceStrings.GetString(1582377699) + Environment.NewLine + Environment.NewLine;
        // bca counts lines with unbalanced brackets and unka lines whose parse did not fully
        // succeed; one line can count in both.
        int bca = lssa.Where(o => (!o.HasBalancedBrackets())).Count();
        int unka = lssa.Where(o => (!o.allSucceeded)).Count();
            
        summary += ResourceStrings2.ljt().ToUpper() + ResourceStrings.GetString(1582503739) + Environment.NewLine;
        summary += bca.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ljp() + Environment.NewLine;
        summary += unka.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ljd() + Environment.NewLine;
            
        // The overall verdict depends only on both counts being zero.
        if ((bca + unka) == 0)
        {
            summary += ResourceStrings2.ljj() + Environment.NewLine + Environment.NewLine;
        }
        else
        {
            summary += ResourceStrings2.ljf() + Environment.NewLine + Environment.NewLine;
        }
            
        foreach (var mazzd in lssa)
        {
            summary += ResourceStrings2.ljk().ToUpper() + ResourceStrings.GetString(1582503739) + mazzd.GetSource() + Environment.NewLine;
                
            // A line with unbalanced brackets reports only its error message and skips the entry
            // count and success check.
            if (!mazzd.HasBalancedBrackets())
            {
                summary += ResourceStrings2.ljo().ToUpper() + ResourceStrings.GetString(1582503739) + mazzd.GetErrorMessage() + Environment.NewLine;
            }
            else
            {
                summary += ResourceStrings2.ljq().ToUpper() + ResourceStrings.GetString(1582503029) + mazzd.GetEntries().Count.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ljn() + ResourceStrings.GetString(1582499342) + Environment.NewLine;
                    
                // For a balanced line, messages are appended only when allSucceeded is false.
                if (!mazzd.allSucceeded)
                {
                    summary += ResourceStrings2.ljc().ToUpper() + ResourceStrings.GetString(1582503739) + Environment.NewLine + mazzd.messages;
                }
                else
                {
                    summary += ResourceStrings2.lje().ToUpper() + Environment.NewLine;
                }
            }

            summary += Environment.NewLine;
        }

        // An 800 by 600 report window holding the summary, titled with the same label as the file
        // name row.
        var ff = new ReportWindow(800, 600, ResourceStrings2.ljg(), summary, null);
        ff.__na237b08343d77cf55d1a1ba0();
        
    }
    
    /// <summary>
    /// Runs sync, a count prompt, a file choice, placeholder slices, template splitting, export and
    /// a report, in that order, stopping early at any failed step.
    /// </summary>
    private void save(object o, EventArgs e)
    {
        // Pushes the current editor values into currentMachine first, so the test file uses what is on screen
        // rather than the last saved state.
        update_mch();
        
        NameInputDialog fj = new NameInputDialog(ResourceStrings2.lmn(), ResourceStrings.GetString(1582377608));
        fj.__na237b08343d77cf55d1a1ba0();
        if (fj.IsConfirmed())
        {
            string ss = fj.GetValue();
            
            // An empty entry logs the error and leaves without opening a file dialog.
            if (string.IsNullOrEmpty(ss)) 
            {
                AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldj());
                return;
            }
            
            int pocet;
            // The entry must parse as an int; otherwise the else branch logs the same error as an
            // empty entry. Zero or a negative number passes, and the loop then adds no slices.
            if (int.TryParse(ss, out pocet))
            {
                // open dlg - filetype + file
                IDocumentSession dd = AppHost.Locator.__n1eaf165c4ac090f711ff2060();
                dd.Rename(ResourceStrings.GetString(1582500190), ResourceStrings.GetString(1582377602));
                // Path is seeded with GetFileName(); once IsOpen succeeds, dd.Path() is read back
                // as the export target.
                dd.Path(GetFileName());
                
                if (dd.IsOpen())
                {
                    SliceWriter writer = new SliceWriter(false);
                         
                    // The job takes the scene's sliceable parts and linked copies, and its Slices
                    // is replaced by a fresh list before the loop fills it.
                    FCore.slicer.SliceJob sjj = new FCore.slicer.SliceJob(SceneState.GetSliceableParts(true), SceneState.GetSliceableLinkedCopies());
                    sjj.Slices = new List<FCore.slicer.Slice>();
                         
                    // Entering 3 adds three slices, each with the same filename text, layerheight
                    // text and white_pixel_count of 123456.
                    for (int i = 0; i < pocet; i++)
                    {
                        FCore.slicer.Slice ss2 = new FCore.slicer.Slice();
                                
                        ss2.filename = ResourceStrings.GetString(1582377645);
                        ss2.layerheight = ResourceStrings.GetString(1582377634);
                        ss2.white_pixel_count = 123456;
                                
                        sjj.Slices.Add(ss2);
                    }
                        
                        
                    // The three templates must pass SplitSections before any export; a false
                    // result logs an error and returns.
                    if (writer.SplitSections(currentMachine.GCodeStart, currentMachine.GCodeLayer, currentMachine.GCodeEnd))
                    {
                        try
                        {
                            // First() throws on an empty printprofiles; being inside the try, that
                            // lands in the catch below and logs the export error.
                            var pp = currentMachine.printprofiles.First();
                            // When currentMachine is the machine returned by AppSettings.vof, the profile
                            // from AppSettings.voh replaces the first listed one.
                            if (AppSettings.GetSelectedMachine() == currentMachine)
                            {
                                pp = AppSettings.GetPrintProfile();
                            }
                            // The build config is made from the same profile and machine passed
                            // beside it, so both agree.
                            writer.ExportGCode(dd.Path(), sjj, currentMachine, pp, new FCore.slicer.creationworkshop.SliceBuildConfig(pp, currentMachine));
                              
                            // On success, reports the path, machine name, profile name and slice
                            // count.
                            AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d
                            (
                                ResourceStrings2.mom() + ResourceStrings.GetString(1582503739) + dd.Path() + Environment.NewLine + Environment.NewLine + 
                                ResourceStrings2.lfh() + ResourceStrings.GetString(1582503739) + Environment.NewLine +
                                ResourceStrings.GetString(1582508283) + currentMachine.Name + Environment.NewLine +
                                ResourceStrings.GetString(1582508283) + pp.PName + Environment.NewLine +
                                ResourceStrings.GetString(1582508283) + pocet.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ltq()
                            );
                            
                            
                        }
                        catch(Exception)
                        {
                            // Any exception from profile lookup, export or reporting ends here
                            // with a single message and no details.
                            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ljv());    
                        }
                    }
                    else
                    {
                        AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.lju());  
                        return;
                    }
                }
            }
            else
            {
                AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldj());    
            }
        }
    }
    
    /// <summary>
    /// Returns gcodefilename's text, or the default name from the resource table when that text is
    /// null or empty.
    /// </summary>
    public string GetFileName()
    {
        string retval = ResourceStrings.GetString(1582482361);
        if(!string.IsNullOrEmpty(gcodefilename.Heading()))
        {
            retval = gcodefilename.Heading();
        }
        return retval;
    }
}
