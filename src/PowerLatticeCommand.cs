/*
 * Defines a toolbar command that starts support generation; its name, category, description and
 * help come from looked-up and localized text. When the command changes and a qualifying license
 * is present, it places a new SupportController panel. Run parses arguments into
 * SupportProfileSettings and hands them to StartSupportJob, which selects the profile and launches
 * a SupportGenerator in the background.
 */
using System;
using System.Linq;
using FCore.pelleria;

[ToolbarHint(CommandCategory.SupportGenerationAdvanced, "The power lattice command will allow you to use an very lightweight and strong lattice structure that can be quickly sliced for large structures. ", 0)]
sealed class PowerLatticeCommand : ElementBase2
{
    public PowerLatticeCommand() : base(EncodedStringTable.LookupString(-2032650537))
    {
        SetCategory(EncodedStringTable.LookupString(-2032491647));
        SetDescription(EncodedStringTable.LookupString(-2032492026));
        SetElementType(typeof(TestPatternLayoutBuilder));
        SetCompressed(true);
        SetHelpText(LocalizedStrings.ResourceText053());
        SetPreview(false);
        Priority = 1181;
    }
    public override string GetTag()
    {
        string s = LocalizedStrings.ResourceText280();
        return s + BuildBrandTag();
    }

    public override string GetDescription()
    {
        string s = LocalizedStrings.ResourceText284();
        return s + BuildBrandTagFormatted();
    }
    /// <summary>
    /// Any one of the industrial, server or limited license checks is enough.
    /// </summary>
    public static bool HasLicense()
    {
        if(AppStartup.GetAppController().IsLicensed(LicenseType.Industrial))
        {
            return true;
        }
        if(AppStartup.GetAppController().IsLicensed(LicenseType.ServerLicense))
        {
            return true;
        }
        if(AppStartup.GetAppController().IsLimitedLicense())
        {
            return true;
        }
        return false;
    }
    protected override void OnChanged(EventArgs eventargs)
    {
        base.OnChanged(eventargs);
        // The base handler always runs; only the panel step needs a license.
        if(!HasLicense())
        {
            return;
        }
        if(AppStartup.GetMainWindow().HasPanel<SupportController>())
        {
            // A new controller is built on the looked-up tool item and placed each time this
            // branch runs.
            IToolItem c = AppStartup.dialogFactory.GetItem(EncodedStringTable.LookupString(-2032491647), true);
            SupportController s = new SupportController(c, true);
            PlaceElement(s, c);
        }
    }

    public CommandResult StartSupportJob(LogCallback t, ExportContext2 d, SupportProfileSettings msharg)
    {
        // An empty profile id keeps the currently selected profile; an unknown id is logged and
        // rejected before anything starts.
        if(msharg.SupportProfileId != Guid.Empty)
        {
            if(SceneState.GetMachine().supportprofiles.FirstOrDefault(c => c.SId.Equals(msharg.SupportProfileId)) == null)
            {
                AppStartup.LogConsole(EncodedStringTable.LookupString(-2032650289));
                return CommandResult.Error;
            }
            SceneState.SelectSupportProfile(msharg.SupportProfileId);
        }
        SupportGenerator loader = new SupportGenerator(t, d, msharg.selectedParts, SceneState.GetSupportProfile());
        // The generator becomes the active workspace before Start, and the method returns once
        // work has started, not when it finishes.
        SceneState.SetActiveWorkspace(loader);
        loader.Start(true, true, true);
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Run(params string[] argv)
    {
        SupportProfileSettings msharg = new SupportProfileSettings();
        if(!msharg.Parse(argv))
        {
            return CommandResult.InvalidArguments;
        }
        // Command-line runs pass no log callback or export context.
        return StartSupportJob(null, null, msharg);
    }
    public override void Save()
    {
        // A fresh default settings object is described, so the log shows default values next to
        // the name with a looked-up token removed.
        SupportProfileSettings msharg = new SupportProfileSettings();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), String.Empty) + EncodedStringTable.LookupString(-2032513257) + msharg.DescribeProperties());
    }
}
