using System;
using System.Globalization;
namespace FCore.pelleria;
[Serializable]
public sealed class MachineExportFile
{
    private Guid _FId;

    private Guid _FMachineId;

    private MachineExportFileType _FTypeId;

    private string _FFileName;

    private string _FFileContent;

    private int _FPreviewWidth;

    private int _FPreviewHeight;

    private bool _FPreviewTransparentBg;

    /// <summary>
    /// These initializers are the only source of the background colour and watermark defaults for
    /// the parameterless constructor. The indexed constructor sets the same values again.
    /// </summary>
    private string _FPreviewBgColor = "#FF000000";

    private bool _FPreviewWatermark = true;

    private bool _FPreviewUseMachineBoundingBox;

    private bool _FArchived;

    private bool _FLocked;

    private bool _FEncrypt;

    private FEndOfLineChar _FLineEnding;

    public Guid FId
    {
        get
        {
            return _FId;
        }
        set
        {
            _FId = value;
        }
    }

    public bool FArchived
    {
        get
        {
            return _FArchived;
        }
        set
        {
            _FArchived = value;
        }
    }

    public bool FLocked
    {
        get
        {
            return _FLocked;
        }
        set
        {
            _FLocked = value;
        }
    }

    public bool FEncrypt
    {
        get
        {
            return _FEncrypt;
        }
        set
        {
            _FEncrypt = value;
        }
    }

    public Guid FMachineId
    {
        get
        {
            return _FMachineId;
        }
        set
        {
            _FMachineId = value;
        }
    }

    public MachineExportFileType FTypeId
    {
        get
        {
            return _FTypeId;
        }
        set
        {
            _FTypeId = value;
        }
    }

    public string FFileName
    {
        get
        {
            return _FFileName;
        }
        set
        {
            _FFileName = value;
        }
    }

    public string FFileContent
    {
        get
        {
            return _FFileContent;
        }
        set
        {
            _FFileContent = value;
        }
    }

    public int FPreviewWidth
    {
        get
        {
            return _FPreviewWidth;
        }
        set
        {
            _FPreviewWidth = value;
        }
    }

    public int FPreviewHeight
    {
        get
        {
            return _FPreviewHeight;
        }
        set
        {
            _FPreviewHeight = value;
        }
    }

    public bool FPreviewTransparentBg
    {
        get
        {
            return _FPreviewTransparentBg;
        }
        set
        {
            _FPreviewTransparentBg = value;
        }
    }

    public string FPreviewBgColor
    {
        get
        {
            return _FPreviewBgColor;
        }
        set
        {
            _FPreviewBgColor = value;
        }
    }

    public bool FPreviewWatermark
    {
        get
        {
            return _FPreviewWatermark;
        }
        set
        {
            _FPreviewWatermark = value;
        }
    }

    public bool FPreviewUseMachineBoundingBox
    {
        get
        {
            return _FPreviewUseMachineBoundingBox;
        }
        set
        {
            _FPreviewUseMachineBoundingBox = value;
        }
    }

    public FEndOfLineChar FLineEnding
    {
        get
        {
            return _FLineEnding;
        }
        set
        {
            _FLineEnding = value;
        }
    }

    public MachineExportFile()
    {
    }
    public MachineExportFile(Guid aMachineId, int aIndex)
    {
        FId = Guid.NewGuid();
        FMachineId = aMachineId;
        FTypeId = MachineExportFileType.TextFile;
        // A zero-based index becomes one-based in the name: index 0 gives "ExportFile(1).txt".
        aIndex++;
        FFileName = "ExportFile(" + aIndex + ").txt";
        FPreviewHeight = 480;
        FPreviewWidth = 640;
        FPreviewTransparentBg = false;
        FPreviewBgColor = "#FF000000";
        FPreviewWatermark = true;
        FFileContent = string.Empty;
    }

    public MachineExportFile CloneAsNamed(Guid aMachineId, string aPrefix)
    {
        // Every setting is carried over. Only the id and the owning machine change.
        MachineExportFile obj = (MachineExportFile)MemberwiseClone();
        obj.FId = Guid.NewGuid();
        obj.FMachineId = aMachineId;
        // aPrefix must not be null. With prefix "A" and name "x.txt" the result is "A_x.txt". An
        // empty prefix keeps the name unchanged.
        if (aPrefix.Length > 0)
        {
            obj.FFileName = aPrefix.Trim() + "_" + FFileName;
        }
        else
        {
            obj.FFileName = FFileName;
        }

        return obj;
    }
    
    public string GetFileExtension()
    {
        return LocalizedText.Localize(FTypeId.ToString());
    }

    public string GetLineEndingName()
    {
        return FLineEnding.ToString();
    }

    public string GetDisplayName()
    {
        return FFileName;
    }

    public string GetPreviewText()
    {
        // The zero value of the enum is checked first, so it returns empty even if it is also a
        // preview or text type.
        if (FTypeId == default(MachineExportFileType))
        {
            return string.Empty;
        }

        if (FTypeId == MachineExportFileType.LightMask || FTypeId == MachineExportFileType.MachineAndPrintProfileXml)
        {
            return string.Empty;
        }

        if (HasPreview(FTypeId))
        {
            // This gives text like "640 x 480px" for a default-sized file.
            return FPreviewWidth + " x " + FPreviewHeight + "px";
        }

        if (FTypeId == MachineExportFileType.TextFile)
        {
            return GetLineEndingName();
        }

        // Every other type, including TopViewWithNames, shows "-".
        return "-";
    }

    /// <summary>
    /// This covers the seven projection and view types. TopViewWithNames is not among them.
    /// </summary>
    public static bool HasPreview(MachineExportFileType aTypeId)
    {
        if (aTypeId == MachineExportFileType.PreviewPng)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.TopView)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.BottomView)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.LeftView)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.RightView)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.FrontView)
        {
            return true;
        }

        if (aTypeId == MachineExportFileType.BackView)
        {
            return true;
        }

        return false;
    }

    public static string GetTypeDescription(MachineExportFileType aType)
    {
        // This check comes first, so whichever member has the zero value gets this label instead
        // of its own label further down.
        if (aType == default(MachineExportFileType))
        {
            return "Light Mask as xml";
        }

        if (aType == MachineExportFileType.MachineAndPrintProfileXml)
        {
            return "Profile table as xml";
        }

        if (aType == MachineExportFileType.PreviewPng)
        {
            return "xyz-Projection";
        }

        if (aType == MachineExportFileType.TextFile)
        {
            return "Daten";
        }

        if (aType == MachineExportFileType.LightMask)
        {
            return "Bildmaske";
        }

        if (aType == MachineExportFileType.MachineXml)
        {
            return "Standardprotokoll";
        }

        if (aType == MachineExportFileType.TopViewWithNames)
        {
            return "Grundriss initial";
        }

        if (aType == MachineExportFileType.PartStls)
        {
            return "Drucklisting Objektdateien";
        }

        if (aType == MachineExportFileType.SliceLog)
        {
            return "Drucklisting normiert";
        }

        if (aType == MachineExportFileType.SlicePartsLog)
        {
            return "Drucklisting initial";
        }

        if (aType == MachineExportFileType.FrontView)
        {
            return "xz-Projection";
        }

        if (aType == MachineExportFileType.LeftView)
        {
            return "yz-Projection";
        }

        if (aType == MachineExportFileType.RightView)
        {
            return "xy-Projektion";
        }

        if (aType == MachineExportFileType.BackView)
        {
            return "Rückansicht";
        }

        if (aType == MachineExportFileType.TopView)
        {
            return "Draufsicht";
        }

        if (aType == MachineExportFileType.BottomView)
        {
            return "Unteransicht";
        }

        if (aType == MachineExportFileType.MachineJson)
        {
            return "Machine configuration JSON";
        }

        if (aType == MachineExportFileType.PrintProfileJson)
        {
            return "Print profile JSON";
        }

        if (aType == MachineExportFileType.JobJson)
        {
            return "Job data JSON";
        }

        // Any type not listed above falls through to this label.
        return "Drucksteuerungsdatensatz";
    }

    public void NormalizeLineEndings()
    {
        if (FFileContent != null)
        {
            // The match is ordinal and case-sensitive, so only lowercase "<br>" is replaced.
            // Environment.NewLine is "\r\n" on Windows. Null content is left as it is.
            FFileContent = FFileContent.Replace("<br>", Environment.NewLine);
        }
    }
}
