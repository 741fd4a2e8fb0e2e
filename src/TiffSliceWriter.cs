/*
 * Exports and imports TIFF slice images, keeping each layer as a DlpLayer in the inherited Slices
 * list. ApplySlices converts build layers into DlpLayers, and WriteSlice writes one of them to its
 * own file under Path. TryParseEntry reads an entry back into Slices when its extension matches.
 * With the machine-based constructor, the machine's slice format decides the bit depth and whether
 * the order is reversed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using FMLib2.fmpro.eepromeditor.dialogs;
using System.Security.Cryptography;
using FMaterials2;
using FCore.luwak;
using FMLib2.fmpro.printprofilesdlgs;
using FMLib2.fmpro.interfacecomponents.eepromnameselector;
using FCore.debully;
using FMLib2.fmpro.aa_toolsmodulestags.FPrinterMaintenance;
using FMaterials2.PrintResin;
using FMaterials2.Profile;
using FMaterials2.ResetProfile;
using FMLib2.GamifiedMaintenance;
using FMLib2.fmpro.interfacecomponents.acesswindow;
using FMLib2.fmpro.jobExport;
using FMLib2.fmpro.PreJobManager;
using FMLib2.fmpro;
using FMLib2.fmpro.dnd;
using FMLib2.fmpro.locationEditor;
using FCore.fjobV2;
using FMLib2.fmpro.printtimeestimate;
using FCore.pelleria;
using FEngine;
using FMLib2.fmpro.buildareapreview;
using FCore.fcalozd_logo;
using FCore.fcalozd_calibration;
using FCore.fcalozd_icons;
using FCore.calozdData.plato_calibration_and_logo_tool;
using FMLib2.controllers.plato_calibration;
using FMLib2.controllers.plato_calibration.logo_calibration;
using FMLib2.fmpro.materialprofilemanagement;
using FMLib2.fmpro.materialprofilemanagement.MaterialLinkManager;
using FMLib2.fmpro.materialprofilemanagement.material_editing_system;
using FMLib2.fmpro.materialprofilemanagement.materialmapping;
using FJada;
using FMLib2.workstation2;
using FMLib2.fmpro.GCodeRTC;
using FCommon.machine_image_review.jobmgmt;
using FMLib2.fmpro.advisoryview;
using FMLib2.fmpro.jobrestrictions;
using FCore.fprintqueue.queue_validator;
using FClip;
using FMLib2.common;
using FMLib2.fmpro.workstation;
using FCore.fprintqueue;
using FMLib2.fmpro.txreconcile;
using FMLib2.fmpro.yrevision;
using FMLib2.fmpro.yrevision.redoModeTool;
using FMLib2.fmpro.yrevision.stageSelector;
using FMLib2.fmpro.yrevision.stair_step_yr;
using FMLib2.fmpro.geometrics;
using FMLib2.fmpro.settingsexporterimporter;
using FMLib2.fmpro.serialexchange;
using FMLib2.fmpro.uniformitycalibration;
using FMLib2.common.scanners.acuityscanner;
using FCommon.edgeusage;
using FClipper2;
using Avalonia.Controls.PanAndZoom;
using System.Windows;
using FCore.fserial.commands.material_printing;
using FCommon.machine_architecture;
using FClip.ClipperLib;
using FEngine.scene;
using FMLib2.common.zoompan;
using FCore.machinesjobme;
using FMLib2.printProgress4X;
using FMLib2.common.adheliasetter;

internal sealed class TiffSliceWriter : SliceBase
{
    private Boolean reversedOrder;
    /// <summary>
    /// Starts at 1, so the path-only constructor ends up with a depth of 1.
    /// </summary>
    private Int32 bitDepth = 1;

    /// <summary>
    /// Marks the writer as exported, seeds LayerCount from fastStart and turns anti-aliasing off.
    /// Either reversed TIFF format sets reversed order. Tiff8 or Tiff8_Reversed gives a bit depth
    /// of 8, and any other format gives 1.
    /// </summary>
    public TiffSliceWriter(String python, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap skBitmap, Int32 fastStart, Single handleDepth) : base(machine, profile, python)
    {
        SetExported(true);
        LayerCount = fastStart;
        SetReversedOrder(machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff1_Reversed || machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8_Reversed);
        SetAntiAliasSamples(AntiAliasSamples.None);
        if (machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8 || machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8_Reversed)
        {
            SetBitDepth(8);
        }
        else
        {
            SetBitDepth(1);
        }
    }

    /// <summary>
    /// Leaves reversed order false and bit depth at its initial 1.
    /// </summary>
    public TiffSliceWriter(String pythonFilePath) : base(pythonFilePath)
    {
        SetExported(true);
    }

    public Boolean IsReversedOrder()
    {
        return reversedOrder;
    }

    public void SetReversedOrder(Boolean value)
    {
        reversedOrder = value;
    }

    public Int32 GetBitDepth()
    {
        return bitDepth;
    }

    public void SetBitDepth(Int32 value)
    {
        bitDepth = value;
    }

    public override String GetFileExtension()
    {
        return Path;
    }

    /// <summary>
    /// Appends one DlpLayer per input layer, copying its z position, thickness and items. Each
    /// index is the Slices count at the moment of adding, so with 5 existing slices the new layers
    /// get 5, 6 and so on. Filename stays null until WriteSlice sets it.
    /// </summary>
    public override void ApplySlices(List<BuildLayer> inputLayers)
    {
        BuildLayer current = null;
        foreach (var layer in inputLayers)
        {
            current = layer;
            DlpLayer newconvertedLayer = new DlpLayer(Slices.Count, current.ZPositionMm, current.ThicknessMm, null);
            newconvertedLayer.AssignItems(current.GetItems());
            Slices.Add(newconvertedLayer);
        }
    }

    protected override void WriteSlice(Int32 index)
    {
        // A missing index is skipped silently. If two slices share an index, only the first is
        // written.
        BuildLayer validTiffLayer = Slices.Where(b => b.LayerIndex == index).FirstOrDefault();
        if (validTiffLayer == null)
        {
            return;
        }

        // The cast expects DlpLayer entries, which are what ApplySlices and TryParseEntry add.
        DlpLayer layer = validTiffLayer as DlpLayer;
        // The name is expanded from the slice file name pattern once and then kept, so writing the
        // same layer again targets the same file.
        if (layer.Filename == null)
        {
            layer.Filename = layer.ExpandFilenamePattern(GetSliceFileName(), this);
        }

        // FileMode.Create replaces an existing file with that name.
        using (FileStream fs = new FileStream(Path + FileSystemHelper.GetSeparator() + layer.Filename, FileMode.Create))
        {
            layer.WriteLayer(fs, this);
        }
    }

    /// <summary>
    /// Compares the lowercased extension with two table entries. On a match, the stream is read
    /// into a new DlpLayer with index 0, zero position and thickness, and the entry name as its
    /// filename, and that layer is appended to Slices. Any other extension returns false without
    /// reading the stream.
    /// </summary>
    public override Boolean TryParseEntry(Stream stream, string layerFile)
    {
        string ext = FileSystemHelper.GetLowerExtension(layerFile);
        if (ext.Equals(EncodedStringTable.LookupString(-2032469206)) || ext.Equals(EncodedStringTable.LookupString(-2032469187)))
        {
            DlpLayer newVectorLayer = new DlpLayer(0, 0f, 0f, layerFile);
            newVectorLayer.ReadLayer(stream, this);
            Slices.Add(newVectorLayer);
            return true;
        }

        return false;
    }
}
