/*
 * Defines a Job-category toolbar command whose constructor sets its category, description, element
 * type and help text and marks it modified. Whenever the element changes, it runs the base
 * handling and then makes sure a ParameterPanel2 is open. If that tool is closed in the main
 * window, a file store is created and a new panel is placed with it.
 */
using FCore;
using System;

[ToolbarHint("Diagnose slice job", CommandCategory.Job,
    "The diagnose feature gives you the ability to run a set of checks on your slice jobs. \r\n" +
    "This helps you to verify that slicing was successful and printing can be to.", 0)]
internal sealed class DiagnoseSliceJob : ElementBase2
{
    public DiagnoseSliceJob() : base("Startup gCode ctb test")
    {
        SetCategory("Startup gCode block");
        SetDescription("Startup gCode block");
        SetModified(true);
        SetElementType(typeof(DiagnoseFeatureType));
        SetHelpText(LocalizedStrings.ResourceText205());
    }
    public override string GetTag() => LocalizedStrings.LocalizedText2032478305();
    public override string GetDescription() => LocalizedStrings.LocalizedText2032496437();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // A new panel is built only while that tool is closed; otherwise the change ends after the
        // base handling.
        if (AppStartup.GetMainWindow().IsToolClosed<ParameterPanel2>())
        {
            IToolItem fas = AppStartup.dialogFactory.CreateFileStore("Startup gCode block", false);
            ParameterPanel2 ctbtest = new ParameterPanel2(fas);
            PlaceElement(ctbtest, fas);
        }
    }
}
