/*
 * Shows a dialog that turns a target cure depth, light intensity, resin critical dose, penetration
 * depth and a percentage correction into a critical energy and an exposure time. The constructor
 * fills zero profile fields with defaults and loads property values. It then wires each input's
 * change event to Recalculate and calls Recalculate once, so the outputs are filled before the
 * dialog is used. Recalculate reads the five input sliders every time and writes the two output
 * sliders. On apply, the cure depth and computed time go into the public fields and the slider
 * values are written back to the profile.
 */
using FCore.pelleria;

internal sealed partial class ExposureSettingsPanel : PanelBase
{
    public float ExposureDose;

    public float ExposureEnergy;

    private PrintProfile profile;

    private LabelControl inputLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText035(), null);

    private IFrameSettings inputFrame = AppStartup.Controls.CreateRuleSet(null);

    private IFloatSettings cureDepthInput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032469017), 100f, 1f, 2E+06f, 1f, EncodedStringTable.LookupString(-2032651660), string.Empty);

    private IFloatSettings lightIntensityInput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032499975), 100f, 1f, 2E+06f, 1f, EncodedStringTable.LookupString(-2032651660), string.Empty);

    private LabelControl materialLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText1882(), null);

    private IFrameSettings materialFrame = AppStartup.Controls.CreateRuleSet(null);

    private IFloatSettings criticalDoseInput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032500047), 100f, 1f, 2E+06f, 1f, EncodedStringTable.LookupString(-2032651699), string.Empty);

    private IFloatSettings penetrationDepthInput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032500003), 100f, 1f, 2E+06f, 1f, EncodedStringTable.LookupString(-2032651660), string.Empty);

    private IFloatSettings correctionInput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032450915), 0f, -1000f, 1000f, 1f, EncodedStringTable.LookupString(-2032502504), string.Empty);

    private IFrameSettings resultFrame = AppStartup.Controls.CreateRuleSet(null);

    private IFloatSettings criticalEnergyOutput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032500076), 100f, -200000f, 2E+06f, 1f, EncodedStringTable.LookupString(-2032651710), string.Empty);

    private IFloatSettings exposureTimeOutput = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032500313), 0f, -200000f, 200000f, 1f, EncodedStringTable.LookupString(-2032502315), string.Empty);

    public ExposureSettingsPanel(IPrintMachine machine, PrintProfile printProfile, float cureDepth)
        : base(machine, LocalizedStrings.rgf(), true, true, false)
    {
        profile = printProfile;
        BuildLayout();
        // Zero is treated as unset here. The defaults 230, 80 and 10 are written into the profile
        // object itself, before the EnumHelper load call.
        if (printProfile.ExposureCriticalDose == 0f)
        {
            printProfile.ExposureCriticalDose = 230f;
        }
        if (printProfile.ExposurePenetrationDepth == 0f)
        {
            printProfile.ExposurePenetrationDepth = 80f;
        }
        if (printProfile.ExposureEnergyMachine == 0f)
        {
            printProfile.ExposureEnergyMachine = 10f;
        }
        cureDepthInput.SetWidth(cureDepth);
        EnumHelper.LoadPropertyValues(printProfile, machine);
        cureDepthInput.AddChanged(delegate
        {
            Recalculate();
        });
        lightIntensityInput.AddChanged(OnLightIntensityChanged);
        criticalDoseInput.AddChanged(delegate
        {
            Recalculate();
        });
        penetrationDepthInput.AddChanged(OnPenetrationDepthChanged);
        correctionInput.AddChanged(delegate
        {
            Recalculate();
        });
        Recalculate();
    }

    private void Recalculate()
    {
        double cureDepth = cureDepthInput.GetWidth();
        double lightIntensity = lightIntensityInput.GetWidth();
        double criticalDose = criticalDoseInput.GetWidth();
        double penetrationDepth = penetrationDepthInput.GetWidth();
        // The correction slider is a percentage: 10 gives a factor of 1.1, and -100 gives 0 and so
        // a zero time.
        double correction = 1.0 + correctionInput.GetWidth() / 100.0;
        // A critical dose of 230 and a penetration depth of 80 give 230 × 0.0001 × 80 = 1.84. If
        // either is zero, the method returns early and both outputs keep their previous values.
        double criticalEnergy = criticalDose * 0.0001 * penetrationDepth;
        if (criticalEnergy == 0.0)
        {
            return;
        }
        double depth = penetrationDepth;
        if (depth == 0.0)
        {
            return;
        }
        criticalEnergyOutput.SetWidth((float)criticalEnergy);
        // Continuing the example with cure depth 100, intensity 10 and no correction: e^(100/80) ≈
        // 3.4903, so 1000 × 3.4903 × 1.84 / 10 gives about 642.2. An intensity of 0 makes the
        // quotient infinite, which the cap below catches.
        double exposureTime = 1000.0 * System.Math.Exp(cureDepth / depth) * (criticalEnergy / lightIntensity) * correction;
        // A result above this threshold is replaced by a value ten times smaller before it is
        // converted to float.
        if (exposureTime > 7.922816251426434E+28)
        {
            exposureTime = 7.922816251426434E+27;
        }
        exposureTimeOutput.SetWidth((float)exposureTime);
    }

    private void SaveValues()
    {
        EnumHelper.ApplyPropertyValues(profile, dialogWindow);
    }

    protected override void OnShown(object sender, System.EventArgs e)
    {
    }

    protected override void OnApplying(object sender, System.EventArgs e)
    {
        // ExposureDose receives the cure depth and ExposureEnergy the computed exposure time, both
        // read from the sliders when the dialog is applied.
        ExposureDose = cureDepthInput.GetWidth();
        ExposureEnergy = exposureTimeOutput.GetWidth();
        SaveValues();
    }

    private void OnLightIntensityChanged(object sender, System.EventArgs e)
    {
        Recalculate();
    }

    private void OnPenetrationDepthChanged(object sender, System.EventArgs e)
    {
        Recalculate();
    }
}
