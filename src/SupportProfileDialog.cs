/*
 * Edits a support profile through an ObjectSettingsPanel bound to the given settings object. When
 * the dialog closes, the panel's values are written into the profile that was passed in. The
 * constructor stores both objects, lays out buttons and content, then sets the machine's name and
 * preview from the settings object. Cancel only disposes the panel, so the profile stays
 * unchanged.
 */
using System;
using System.Windows.Forms;
using FCore;

//Set support properties
internal sealed class SupportProfileDialog : PanelBase
{
    private FCore.pelleria.SupportProfile oldprofile;
    private FCore.objects.FAttachedObjectSettings guiobject;

    private ObjectSettingsPanel CustomSupport;

    public SupportProfileDialog(IPrintMachine machine, FCore.pelleria.SupportProfile oldprofile, FCore.objects.FAttachedObjectSettings guiobject) : base(machine, LocalizedStrings.LocalizedText2032523580(), true, true, false)
    {
        // Must exist before CreateDialog runs, because that method adds this panel's RootPanel.
        CustomSupport = new ObjectSettingsPanel(guiobject);

        this.oldprofile = oldprofile;
        this.guiobject = guiobject;

        this.CreateDialog();

        machine.SetName(guiobject.GetTitle());
        machine.SetPreview(guiobject.GetIcon());
    }

    private void CreateDialog()
    {
        BuildButtons(true);
        LanguageControl.SetPriority(500);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { CustomSupport.RootPanel });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { PreviewControl });
    }

    public void ApplyProfile()
    {
        CustomSupport.SaveToProfile(oldprofile);
    }

    public void RunEditor()
    {
        LanguageControl.Show();
    }

    protected override void HandleClosing(object sender, EventArgs e)
    {
        // Saving comes before Dispose, because the panel must still be alive to be read.
        ApplyProfile();
        CustomSupport.Dispose();
    }

    protected override void HandleCancel(object sender, EventArgs e)
    {
        CustomSupport.Dispose();
    }
}
