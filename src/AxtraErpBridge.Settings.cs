using FCore.fcode.whitelabel_settings.axtra;

/// <summary>Reading the ERP job file of the bridge.</summary>
internal sealed partial class AxtraErpBridge
{
    /// <summary>Reads the job file at SettingsFilePath; a failed read carries the error.</summary>
    private static OperationResult<AxtraErpJsonFile> LoadJobFile() => PropertyAccess.Load<AxtraErpJsonFile>(SettingsFilePath);
}
