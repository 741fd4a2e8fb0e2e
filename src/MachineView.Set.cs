/*
 * Recomputes every derived display from the current control values and keeps the slice format and
 * connector combos in step with their index lists. SetToGui does nothing until viewCreated is set.
 * After that it can switch tab, redraws both platform previews, activates dependent fields,
 * converts inkjet sizes to pixel counts and fills in connector feature texts. The Get and Set
 * helpers translate between combo indexes and the format and connector lists, falling back to
 * their first entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using FCore.pelleria;

sealed internal partial class MachineSettingsPanel
{
    /// <summary>
    /// Reads sizes, dead zones, origin and mirror flags from the controls rather than from Machine,
    /// so both previews follow edits that are not yet saved.
    /// </summary>
    public override void SetToGui(string tabName = null)
    {
        if (!viewCreated)
        {
            return;
        }
        if (!string.IsNullOrEmpty(tabName))
        {
            GuiTabsMachine.SetPath(tabName);
        }
        GuiPlatform3dFileDeleteSelected.IsActive(!string.IsNullOrEmpty(GuiTabsMachinePropertyPlatform3DFileStlFilename.Heading()));
        // The build platform preview is rendered at 250; the slice setup preview further down uses
        // 189 and a different flag pattern.
        GuiTabsMachinePropertyPlatformImage.Image(FCore.pelleria.Machine.RenderPlatformPreview(250, GuiSliceSetupMirrorX.IsChecked(), GuiSliceSetupMirrorY.IsChecked(), GuiTabsMachinePropertyPlatformSizeXmm.Ratio(), GuiTabsMachinePropertyPlatformSizeYmm.Ratio(), GuiTabsMachinePropertyPlatformResolutionX.Level(), GuiTabsMachinePropertyPlatformResolutionY.Level(), Machine.SectionDeadZone, GuiDeadZoneXLeft.Ratio(), GuiDeadZoneYBack.Ratio(), GuiDeadZoneXRight.Ratio(), GuiDeadZoneYFront.Ratio(), GuiPrinterOriginXZero.Ratio(), GuiPrinterOriginYZero.Ratio(), (int)Machine.Type, false, false, 332f));
        GuiPlatformLabelText1.IsActive(GuiPlatformLabelsEnabled.IsChecked());
        GuiPlatformLabelText2.IsActive(GuiPlatformLabelsEnabled.IsChecked());
        GuiPlatformLabelText3.IsActive(GuiPlatformLabelsEnabled.IsChecked());
        GuiPlatformLabelText4.IsActive(GuiPlatformLabelsEnabled.IsChecked());
        GuiCoordinateCorrectionX.IsActive(GuiCoordinateCorrectionEnabled.IsChecked());
        GuiCoordinateCorrectionY.IsActive(GuiCoordinateCorrectionEnabled.IsChecked());
        // The decoded mask is copied before the using block disposes it, so the preview keeps its
        // own bitmap. A file that fails to decode passes null.
        if (!string.IsNullOrEmpty(Machine.LightMaskCustomPath) && File.Exists(Machine.LightMaskCustomPath))
        {
            using (SKBitmap lightMask = SKBitmap.Decode(Machine.LightMaskCustomPath))
            {
                GuiLightMaskCustomPreview.Image(lightMask?.Copy());
            }
        }
        GuiInkjetCircularSection.IsLocked(GuiLightMaskInkjetType.GetSelectedValue() == InkjetType.Circular);
        // Pixel counts use the size per pixel, which is size divided by resolution. For example,
        // 192 across 3840 pixels gives 0.05, so a support size of 0.5 shows 10; the int cast
        // truncates. Auto value 5 uses the Y pixel size and all the others X.
        if (Machine.Type == MachineType.Inkjet)
        {
            float pixelSizeX = GuiTabsMachinePropertyPlatformSizeXmm.Ratio() / GuiTabsMachinePropertyPlatformResolutionX.Level();
            float pixelSizeY = GuiTabsMachinePropertyPlatformSizeYmm.Ratio() / GuiTabsMachinePropertyPlatformResolutionY.Level();
            GuiInkjetSupportSizeText.SetText(((int)(GuiInkjetSupportSize.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetSupportWidthText.SetText(((int)(GuiInkjetSupportWidth.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetSupportHeightText.SetText(((int)(GuiInkjetSupportHeight.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetAutoValue1Text.SetText(((int)(GuiInkjetAutoValue1.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetAutoValue2Text.SetText(((int)(GuiInkjetAutoValue2.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetAutoValue3Text.SetText(((int)(GuiInkjetAutoValue3.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetAutoValue4Text.SetText(((int)(GuiInkjetAutoValue4.Ratio() / pixelSizeX)).ToString() + ResourceStrings.GetString(1582383467));
            GuiInkjetAutoValue5Text.SetText(((int)(GuiInkjetAutoValue5.Ratio() / pixelSizeY)).ToString() + ResourceStrings.GetString(1582383467));
        }
        // With support unchecked, every support field goes inactive. With it checked they are
        // active, except that width, height and count also need a shape other than None.
        if (!GuiInkjetSupportEnabled.IsChecked())
        {
            GuiInkjetSupportAuto.IsActive(false);
            GuiInkjetSupportSize.IsActive(false);
            GuiInkjetSupportShape.IsActive(false);
            GuiInkjetSupportWidth.IsActive(false);
            GuiInkjetSupportHeight.IsActive(false);
            GuiInkjetSupportCount.IsActive(false);
            GuiInkjetSupportLayers.IsActive(false);
        }
        else
        {
            GuiInkjetSupportAuto.IsActive(true);
            GuiInkjetSupportSize.IsActive(true);
            GuiInkjetSupportShape.IsActive(true);
            bool shapeSelected = GuiInkjetSupportShape.GetSelectedValue() != InkjetSupportShape.None;
            GuiInkjetSupportWidth.IsActive(shapeSelected);
            GuiInkjetSupportHeight.IsActive(shapeSelected);
            GuiInkjetSupportCount.IsActive(shapeSelected);
            GuiInkjetSupportLayers.IsActive(true);
        }
        // The auto section needs auto checked and active, and support checked.
        GuiInkjetAutoSection.IsActive(GuiInkjetSupportAuto.IsChecked() && GuiInkjetSupportAuto.IsActive() && GuiInkjetSupportEnabled.IsChecked());
        GuiSliceSetupPreview.Image(FCore.pelleria.Machine.RenderPlatformPreview(189, GuiSliceSetupMirrorX.IsChecked(), GuiSliceSetupMirrorY.IsChecked(), GuiTabsMachinePropertyPlatformSizeXmm.Ratio(), GuiTabsMachinePropertyPlatformSizeYmm.Ratio(), GuiTabsMachinePropertyPlatformResolutionX.Level(), GuiTabsMachinePropertyPlatformResolutionY.Level(), Machine.SectionDeadZone, GuiDeadZoneXLeft.Ratio(), GuiDeadZoneYBack.Ratio(), GuiDeadZoneXRight.Ratio(), GuiDeadZoneYFront.Ratio(), GuiPrinterOriginXZero.Ratio(), GuiPrinterOriginYZero.Ratio(), (int)Machine.Type, true, false, 133f));
        GuiGCodeOutputFilename.SetText(ResourceStrings2.OutputFileName() + ResourceStrings.GetString(1582503739) + Machine.GcodeFilename);
        // The slice file name and image size info change only while the page is visible. For
        // formats with a fixed image size the info goes into the info field, for others into the
        // sizes field, and the file name fields' IsLocked state is set to match.
        if (IsPageVisible())
        {
            if (DataOptions.HasFixedImageSize(GetCurrentSliceFormatFromGui()))
            {
                GuiSliceSetupFileName.IsLocked(false);
                GuiSliceSetupFileNameInfo.IsLocked(false);
                GuiSliceSetupSlicerImageSizes.SetText(string.Empty);
                GuiSliceSetupSlicerImageSizesInfo.SetText(ResourceStrings.GetString(1582499358) + DataOptions.GetImageSizeInfo(GetCurrentSliceFormatFromGui(), GuiZipFileName.Heading()));
            }
            else
            {
                GuiSliceSetupFileName.IsLocked(true);
                GuiSliceSetupFileNameInfo.IsLocked(true);
                GuiSliceSetupSlicerImageSizes.SetText(ResourceStrings.GetString(1582499358) + DataOptions.GetImageSizeInfo(GetCurrentSliceFormatFromGui(), GuiZipFileName.Heading()));
                GuiSliceSetupSlicerImageSizesInfo.SetText(string.Empty);
            }
        }
        // The icon is cleared first, so a missing file, a null icon or an exception all leave it
        // empty.
        GuiFilesCommandIcon.Image(null);
        try
        {
            if (!string.IsNullOrEmpty(GuiFilesCommandExecute.Heading()) && File.Exists(GuiFilesCommandExecute.Heading()))
            {
                SKBitmap programIcon = AppHost.GetIconProvider().GetFileIcon(GuiFilesCommandExecute.Heading());
                if (programIcon != null)
                {
                    GuiFilesCommandIcon.Image(BitmapHelpers.ResizeBitmap(programIcon, 16, 16));
                }
            }
        }
        catch (Exception)
        {
            GuiFilesCommandIcon.Image(null);
        }
        // Up to four connector features fill the type, machine state, sync point and version rows
        // in that order. With two features, the first two rows get IsLocked(true) and their text,
        // and the other two get IsLocked(false).
        List<string> connectorFeatures = DeviceConnectorInfo.Get(GetCurrentDeviceConnectorTypeFromGui()).GetFeatures();
        if (connectorFeatures.Count > 0)
        {
            GuiDeviceConnectorTypeText.IsLocked(true);
            GuiDeviceConnectorTypeInfo.IsLocked(true);
            GuiDeviceConnectorTypeText.SetText(connectorFeatures[0]);
        }
        else
        {
            GuiDeviceConnectorTypeText.IsLocked(false);
            GuiDeviceConnectorTypeInfo.IsLocked(false);
        }
        if (connectorFeatures.Count > 1)
        {
            GuiDeviceConnectorMachineStateText.IsLocked(true);
            GuiDeviceConnectorMachineStateInfo.IsLocked(true);
            GuiDeviceConnectorMachineStateText.SetText(connectorFeatures[1]);
        }
        else
        {
            GuiDeviceConnectorMachineStateText.IsLocked(false);
            GuiDeviceConnectorMachineStateInfo.IsLocked(false);
        }
        if (connectorFeatures.Count > 2)
        {
            GuiDeviceConnectorSyncPointsText.IsLocked(true);
            GuiDeviceConnectorSyncPointsInfo.IsLocked(true);
            GuiDeviceConnectorSyncPointsText.SetText(connectorFeatures[2]);
        }
        else
        {
            GuiDeviceConnectorSyncPointsText.IsLocked(false);
            GuiDeviceConnectorSyncPointsInfo.IsLocked(false);
        }
        if (connectorFeatures.Count > 3)
        {
            GuiDeviceConnectorVersionText.IsLocked(true);
            GuiDeviceConnectorVersionInfo.IsLocked(true);
            GuiDeviceConnectorVersionText.SetText(connectorFeatures[3]);
        }
        else
        {
            GuiDeviceConnectorVersionText.IsLocked(false);
            GuiDeviceConnectorVersionInfo.IsLocked(false);
        }
    }

    void SetMachineImage(bool highlighted)
    {
        GuiTabsMachinePropertyChangeImage.Image(Machine.GetImage(selectConnectImageSize, highlighted, false));
    }

    /// <summary>
    /// An index outside the list, such as 7 with five formats, returns the first format.
    /// </summary>
    SliceFormat GetCurrentSliceFormatFromGui()
    {
        int index = GuiSliceSetupSlicerFormat.GetValue2();
        if (ListBounds.IsValidIndex<SliceFormat>(machineConnectSliceFormatIds, index))
        {
            return machineConnectSliceFormatIds[index];
        }
        return machineConnectSliceFormatIds[0];
    }

    /// <summary>
    /// A stored format missing from the list is reported, naming both it and the first entry, and
    /// index 0 is selected instead.
    /// </summary>
    void SetCurrentSliceFormat(SliceFormat sliceFormat)
    {
        int sliceFormatIndex = machineConnectSliceFormatIds.IndexOf(sliceFormat);
        if (sliceFormatIndex == -1)
        {
            AppHost.GetLogger().Notify(ResourceStrings.GetString(1582383574) + sliceFormat.ToString() + ResourceStrings.GetString(1582383554) + machineConnectSliceFormatIds[0].ToString());
            sliceFormatIndex = 0;
        }
        GuiSliceSetupSlicerFormat.SetValue(sliceFormatIndex);
    }

    /// <summary>
    /// An invalid combo index returns the first connector type in the list.
    /// </summary>
    FDeviceConnectorType GetCurrentDeviceConnectorTypeFromGui()
    {
        int index = GuiDeviceConnectorTypeSelect.GetValue2();
        if (ListBounds.IsValidIndex<FDeviceConnectorType>(machineConnectDeviceConnectorTypes, index))
        {
            return machineConnectDeviceConnectorTypes[index];
        }
        return machineConnectDeviceConnectorTypes[0];
    }

    /// <summary>
    /// A stored connector type missing from the list is reported with the first entry's name, and
    /// index 0 is selected instead.
    /// </summary>
    void SetCurrentDeviceConnectorType(FDeviceConnectorType deviceConnectorType)
    {
        int deviceConnectorIndex = machineConnectDeviceConnectorTypes.IndexOf(deviceConnectorType);
        if (deviceConnectorIndex == -1)
        {
            AppHost.GetLogger().Notify(ResourceStrings.GetString(1582383501) + deviceConnectorType.ToString() + ResourceStrings.GetString(1582383554) + machineConnectDeviceConnectorTypes[0].ToString());
            deviceConnectorIndex = 0;
        }
        GuiDeviceConnectorTypeSelect.SetValue(deviceConnectorIndex);
    }
}
