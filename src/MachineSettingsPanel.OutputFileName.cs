internal sealed partial class MachineSettingsPanel
{
    /// <summary>
    /// The name a slice job of this format is written under: the file name with the format's
    /// extension for single-file formats, the bare name (a folder) for the others.
    /// </summary>
    private static string GetOutputFileName(FCore.pelleria.SliceFormat format, string fileName)
    {
        string extension = ExporterBase.GetFileExtension(format, null);
        return extension == null ? fileName : fileName + "." + extension;
    }
}
