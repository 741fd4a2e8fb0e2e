/// <summary>The light mask page's layout (as the light mask panel of the other window lays out the same controls).</summary>
internal sealed partial class LightMaskEditorPage
{
    /// <summary>
    /// Places the controls made with the fields: grid size and the two model buttons, the mm
    /// buttons over the mm grid, the byte buttons over the byte grid, all stacked in the fourth
    /// section with the test model button; the page's action row goes under it.
    /// </summary>
    private void InitializeItems()
    {
        BuildChart(true);
        sectionSettings1.SetPalette(50f, 50f);
        sectionSettings1.SetOptions(pointsXItem, pointsYItem);
        sectionSettings1.SetOptions(applyPointsButton, generateCalibrationModelButton);

        sectionSettings2.SetPalette(33f, 33f, 34f);
        sectionSettings2.SetOptions(resetMmButton, copyMmButton, convertMmToBytesButton);
        sectionSettings2.SetOptions(mmContainer);

        sectionSettings3.SetPalette(33f, 33f, 34f);
        sectionSettings3.SetOptions(resetBytesButton, copyBytesButton, previewMaskButton);
        sectionSettings3.SetOptions(bytesContainer);

        sectionSettings4.SetPalette(100f);
        sectionSettings4.SetOptions(sectionSettings1);
        sectionSettings4.SetOptions(sectionSettings2);
        sectionSettings4.SetOptions(sectionSettings3);
        sectionSettings4.SetOptions(generateTestModelButton);

        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { sectionSettings4, layout });
    }
}
