namespace FCore.pelleria
{
    /// <summary>
    /// The job file format a machine is sliced for. Png (0) is the default: 8-bit PNG layer images, which
    /// the machines and the format list name Png8.
    /// </summary>
    public enum SliceFormat
    {
        Png = 0,
        Png8 = Png,
        Png24 = 2,
        Png32,
        Png24_MonoScreenXDir,
        Bmp1,
        Bmp1_Reversed,
        Tiff1,
        Tiff1_Reversed,
        Tiff8,
        Tiff8_Reversed,
        Svg,
        Slc,
        CLI,
        GCode_SLA,
        CWS,
        _3wn,
        PulseSlicer_RAV,
        TorreTro_RAV,
        CTB,
        CTBSdk,
        CXDLP,
        CXDLP_V3,
        CXDLP_V4,
        Photon,
        Photon_V2,
        Cbddlp,
        Cbddlp_V2,
        PhotonS,
        PWS,
        PW0,
        PWMS,
        PWMO,
        PMSQ,
        PWMA,
        PWMB,
        PM3,
        PM3M,
        PM3N,
        PM3R,
        PM5,
        PM5S,
        PMX2,
        PX6S,
        PWMX,
        PWU,
        DL2P,
        M5SP,
        PWSZ,
        PWSZ_Vector,
        PW0_Anycubic,
        PWS_Anycubic,
        PHZ_SonicMini,
        CHF,
        OSF,
        GOO,
        PRZ,
        Welbetia_3MF,
        None,
    }

    /// <summary>File type written when a plate is handed to another program (StlLinkTool).</summary>
    public enum StlLinkTyp
    {
        Stl = 0,
    }

    /// <summary>How eagerly memory is released while slicing.</summary>
    public enum SliceMemoryCleanUp
    {
        Default = 0,
        Aggressive,
    }

    /// <summary>Role of a print profile on a machine that has primary and secondary profiles.</summary>
    public enum FPrintProfileType
    {
        None = 0,
        Primary,
        Secondary,
    }
}
