using FCore.fcode.whitelabel_settings.axtra;

/// <summary>Reading the ERP job file of the launcher.</summary>
sealed partial class AxtraErpLauncher
{
    /// <summary>Reads the job file at ErpFilePath; a failed read is labelled with the error.</summary>
    private static Labelled<AxtraErpJsonFile> ReadErpSettings()
    {
        OperationResult<AxtraErpJsonFile> result = PropertyAccess.Load<AxtraErpJsonFile>(ErpFilePath);
        return result.IsSuccess() ? new Labelled<AxtraErpJsonFile>(result.GetValue()) : new Labelled<AxtraErpJsonFile>(result.GetError());
    }
}
