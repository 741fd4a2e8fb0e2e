/// <summary>The layout of the exposure calculator.</summary>
sealed internal partial class ExposureDialog
{
    /// <summary>
    /// Lays out the dialog: the machine energy inputs (exposure time, layer thickness), the resin
    /// inputs (critical dose, penetration depth, extra curing) and the results (layer exposure,
    /// radiant exposure), each as a label/input row, followed by the OK/Cancel row.
    /// </summary>
    private void Create()
    {
        BuildChart(true);
        energyGroup.SetPalette(new float[] { 100f });
        energyGroup.SetOptions(new object[] { exposureTimeInput });
        energyGroup.SetOptions(new object[] { layerThicknessInput });
        energyHeader.AddChild(energyGroup);

        doseGroup.SetPalette(new float[] { 100f });
        doseGroup.SetOptions(new object[] { criticalDoseInput });
        doseGroup.SetOptions(new object[] { penetrationDepthInput });
        doseGroup.SetOptions(new object[] { extraCuringInput });
        doseHeader.AddChild(doseGroup);

        resultGroup.SetPalette(new float[] { 100f });
        resultGroup.SetOptions(new object[] { layerExposureInput });
        resultGroup.SetOptions(new object[] { radiantExposureInput });

        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { energyHeader, doseHeader, resultGroup, layout });
    }
}
