/// <summary>The light mask page's layout: its controls (made with the fields) placed in four tabs.</summary>
internal sealed partial class LightMaskEditorPage
{
    /// <summary>
    /// Places the controls: the grid size and the two model buttons, the mm values with their
    /// buttons and grid container, the byte values likewise, and the test model button; each
    /// group is a tab of the page's document node.
    /// </summary>
    private void InitializeItems()
    {
        sectionSettings1.SetPalette(100f);
        sectionSettings1.SetOptions(pointsXItem);
        sectionSettings1.SetOptions(pointsYItem);
        sectionSettings1.SetOptions(applyPointsButton);
        sectionSettings1.SetOptions(generateCalibrationModelButton);

        sectionSettings2.SetPalette(34f, 33f, 33f);
        sectionSettings2.SetOptions(resetMmButton, copyMmButton, convertMmToBytesButton);
        sectionSettings2.SetOptions(mmContainer);

        sectionSettings3.SetPalette(34f, 33f, 33f);
        sectionSettings3.SetOptions(resetBytesButton, copyBytesButton, previewMaskButton);
        sectionSettings3.SetOptions(bytesContainer);

        sectionSettings4.SetPalette(100f);
        sectionSettings4.SetOptions(generateTestModelButton);

        documentNode.InsertChild(sectionSettings1, ResourceStrings2.LightMask(), true);
        documentNode.InsertChild(sectionSettings2, ResourceStrings2.LightMaskMmTab(), false);
        documentNode.InsertChild(sectionSettings3, ResourceStrings2.LightMaskBytesTab(), false);
        documentNode.InsertChild(sectionSettings4, ResourceStrings2.LightMaskTestTab(), false);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { documentNode });
    }
}
