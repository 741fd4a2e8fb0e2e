/// <summary>Layout of the light-mask calibration panel.</summary>
internal sealed partial class LightMaskPanel
{
    /// <summary>
    /// Builds the OK/Cancel row and stacks the sections: grid size (point counts and their
    /// buttons), the millimetre values (buttons, then the chart that ApplyMmValues fills), the byte
    /// values (buttons, then the chart ApplyByteValues fills) and the test-grid button.
    /// </summary>
    private void BuildLayout()
    {
        BuildButtons(true);
        layoutFrame1.SetValues(new float[] { 50f, 50f });
        layoutFrame1.ApplyValues(new object[] { pointsXBox, pointsYBox });
        layoutFrame1.ApplyValues(new object[] { applyPointsButton, addGridButton });

        layoutFrame2.SetValues(new float[] { 33f, 33f, 34f });
        layoutFrame2.ApplyValues(new object[] { resetMmButton, showMmButton, calculateBytesButton });
        layoutFrame2.ApplyValues(new object[] { mmChart });

        layoutFrame3.SetValues(new float[] { 33f, 33f, 34f });
        layoutFrame3.ApplyValues(new object[] { resetBytesButton, showBytesButton, previewButton });
        layoutFrame3.ApplyValues(new object[] { byteChart });

        layoutFrame4.SetValues(new float[] { 100f });
        layoutFrame4.ApplyValues(new object[] { layoutFrame1 });
        layoutFrame4.ApplyValues(new object[] { layoutFrame2 });
        layoutFrame4.ApplyValues(new object[] { layoutFrame3 });
        layoutFrame4.ApplyValues(new object[] { addTestGridButton });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { (IPersistable)layoutFrame4, PreviewControl });
    }
}
