/// <summary>A file upload over HTTP (multipart POST) run as a compute job (FileUploader.2).</summary>
internal interface IUploadService
{
    string? Url { get; }

    string? FilePath { get; }

    string? ExtraFieldValue { get; }

    /// <summary>Checks and stores the address and file; returns an error text or null.</summary>
    string? Configure(string url, string fileSourcePath, string? additionalParameterValue = null);

    Task UploadAsync();

    bool HasExtraField();
}
