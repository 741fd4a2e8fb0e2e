internal sealed partial class ExposureSettingsPanel
{
    /// <summary>
    /// Builds the OK/Cancel row and lays out the panel: the light inputs (cure depth, intensity)
    /// and the material inputs (critical dose, penetration depth, correction) in their groups, then
    /// the computed results (critical energy, exposure time), which are read-only.
    /// </summary>
    private void BuildLayout()
    {
        BuildButtons(true);
        inputFrame.SetValues(new float[] { 100f });
        inputFrame.ApplyValues(new object[] { cureDepthInput });
        inputFrame.ApplyValues(new object[] { lightIntensityInput });
        inputLabel.SetGroupContent(inputFrame);

        materialFrame.SetValues(new float[] { 100f });
        materialFrame.ApplyValues(new object[] { criticalDoseInput });
        materialFrame.ApplyValues(new object[] { penetrationDepthInput });
        materialFrame.ApplyValues(new object[] { correctionInput });
        materialLabel.SetGroupContent(materialFrame);

        criticalEnergyOutput.SetActive(false);
        exposureTimeOutput.SetActive(false);
        resultFrame.SetValues(new float[] { 100f });
        resultFrame.ApplyValues(new object[] { criticalEnergyOutput });
        resultFrame.ApplyValues(new object[] { exposureTimeOutput });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { inputLabel, materialLabel, resultFrame, PreviewControl });
    }
}
