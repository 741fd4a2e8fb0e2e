internal sealed partial class MachineProfilePage
{
    /// <summary>
    /// Builds the page: the OK/Cancel row, the machine and profile lists with their captions, and
    /// the machine picture beside the size text.
    /// </summary>
    private void BuildPage()
    {
        BuildButtons(true);
        machineSelector = AppStartup.Controls.CreateValueItem<FCore.pelleria.Machine>(null, nameof(machineSelector));
        profileSelector = AppStartup.Controls.CreateValueItem<FCore.pelleria.PrintProfile>(null, nameof(profileSelector));
        machineImage = AppStartup.Controls.CreateImageBox(150, 150);

        firstInputBox.SetValues(new float[] { 30f, 70f });
        firstInputBox.ApplyValues(new object[] { optionButton, machineSelector });
        firstInputBox.ApplyValues(new object[] { actionButton, profileSelector });

        secondInputBox.SetValues(new float[] { 50f, 50f });
        secondInputBox.ApplyValues(new object[] { machineImage, sizeButton });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { firstInputBox, secondInputBox, PreviewControl });
    }
}
