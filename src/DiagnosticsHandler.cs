/*
 * A panel whose setup, six click handlers, view refresh, load, close and attach steps all run
 * through the shared ScriptHost. Each call opens ResourceLoader's embedded stream and hands
 * Execute an entry string and an argument array, so what the panel does is decided by the entry
 * that Execute runs. Instance methods put the panel itself in the first slot, then the sender and
 * event args or the manager and machine. BuildControls exchanges labels, frames, color items, a
 * progress bar, an option item and buttons with its caller by reference.
 */
using System;
using System.IO;

internal sealed partial class DiagnosticsHandler : PanelBase
{
    private LicenseManager licenseManager;

    private bool isReady;

    private LabelControl firstLabel;

    private IFrameSettings firstFrame;

    private INamedColorItem firstColor;

    private ProgressBar progressBar;

    private Button2 firstButton;

    private LabelControl secondLabel;

    private IFrameSettings secondFrame;

    private IOptionItem optionItem;

    private Button2 secondButton;

    private Button2 thirdButton;

    private INamedColorItem secondColor;

    private Button2 fourthButton;

    private LabelControl thirdLabel;

    private IFrameSettings thirdFrame;

    private Button2 fifthButton;

    private INamedColorItem thirdColor;

    private Button2 sixthButton;

    private void InitializeControls()
    {
        // Only the panel is passed, so this entry has no event data to work with.
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "YZP+5?!Lb4", new object[1] { this });
    }

    private void OnFirstClick(object? sender, EventArgs? e)
    {
        // Each click handler builds a fresh three-slot array of panel, sender and args; sender and
        // e may be null and are passed as they come.
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), ")-C*H?!Lb.", new object[3] { this, sender, e });
    }

    private void OnSecondClick(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "BinSC?!Lb)", new object[3] { this, sender, e });
    }

    private void OnThirdClick(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), ",?S/R?!Lb)", new object[3] { this, sender, e });
    }

    private void OnFourthClick(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "hcO)d?!L_h", new object[3] { this, sender, e });
    }

    private void OnFifthClick(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "(KamF?!L_f", new object[3] { this, sender, e });
    }

    private void OnSixthClick(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "P#tpl?!L_f", new object[3] { this, sender, e });
    }

    private void UpdateView()
    {
        // Like InitializeControls, this passes only the panel.
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "RTNct?!Lb-", new object[1] { this });
    }

    protected override void OnLoaded(object? sender, EventArgs? e)
    {
        // The base OnLoaded is not called from this override; the sender and args go to the entry
        // unchanged.
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "Mca1e?!L_g", new object[3] { this, sender, e });
    }

    protected override void OnClosed(object? sender, EventArgs? e)
    {
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "F]_jO?!L_d", new object[3] { this, sender, e });
    }

    /// <summary>
    /// Static, so no panel is passed; the 22 ref parameters and owner travel in one array that
    /// Execute may rewrite slot by slot, and the finally block writes the slots back to the
    /// caller's variables.
    /// </summary>
    private static void BuildControls(ref IPrintMachine machine, ref string? title, ref bool flag1, ref bool flag2, ref bool flag3, ref LabelControl? firstLabel, ref IFrameSettings? firstFrame, ref INamedColorItem? firstColor, ref ProgressBar? progressBar, ref Button2? firstButton, ref LabelControl? secondLabel, ref IFrameSettings? secondFrame, ref IOptionItem? optionItem, ref Button2? secondButton, ref Button2? thirdButton, ref INamedColorItem? secondColor, ref Button2? fourthButton, ref LabelControl? thirdLabel, ref IFrameSettings? thirdFrame, ref Button2? fifthButton, ref INamedColorItem? thirdColor, ref Button2? sixthButton, IPrintMachine owner)
    {
        // Slot order is the contract with the entry: slots 0 to 21 follow the ref parameters in
        // order, and owner sits in slot 22, the only one not copied back.
        object[] array = new object[23]
        {
            machine, title, flag1, flag2, flag3, firstLabel, firstFrame, firstColor, progressBar, firstButton,
            secondLabel, secondFrame, optionItem, secondButton, thirdButton, secondColor, fourthButton, thirdLabel, thirdFrame, fifthButton,
            thirdColor, sixthButton, owner
        };
        // Host and stream are fetched before the try, so if either call throws, the ref arguments
        // are left untouched.
        ScriptHost host = ResourceLoader.GetSharedInstance();
        Stream stream = ResourceLoader.OpenEmbeddedStream();
        try
        {
            host.Execute(stream, "*EZNL?!LaU", array);
        }
        finally
        {
            // These run even when Execute throws. A slot holding the wrong type throws
            // InvalidCastException, and a null in a bool slot throws NullReferenceException on
            // unboxing; either replaces any exception from Execute.
            machine = (IPrintMachine)array[0];
            title = (string)array[1];
            flag1 = (bool)array[2];
            flag2 = (bool)array[3];
            flag3 = (bool)array[4];
            firstLabel = (LabelControl)array[5];
            firstFrame = (IFrameSettings)array[6];
            firstColor = (INamedColorItem)array[7];
            progressBar = (ProgressBar)array[8];
            firstButton = (Button2)array[9];
            secondLabel = (LabelControl)array[10];
            secondFrame = (IFrameSettings)array[11];
            optionItem = (IOptionItem)array[12];
            secondButton = (Button2)array[13];
            thirdButton = (Button2)array[14];
            secondColor = (INamedColorItem)array[15];
            fourthButton = (Button2)array[16];
            thirdLabel = (LabelControl)array[17];
            thirdFrame = (IFrameSettings)array[18];
            fifthButton = (Button2)array[19];
            thirdColor = (INamedColorItem)array[20];
            sixthButton = (Button2)array[21];
        }
    }

    private void Attach(LicenseManager manager, IPrintMachine machine)
    {
        // This method itself assigns neither licenseManager nor any other field.
        ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "P#tpl?!Lb7", new object[3] { this, manager, machine });
    }
}
