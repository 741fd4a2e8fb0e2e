/// <summary>A file upload over HTTP (multipart POST); FileUploader implements it with the IUploadService names.</summary>
internal interface IHttpTask
{
    string GetUrl();

    void SetUrl(string url);

    string GetFilePath();

    void SetFilePath(string path);

    string GetExtraValue();

    void SetExtraValue(string value);

    /// <summary>Checks and stores the address and file; returns an error text or null.</summary>
    string Validate(string apiUrl, string filePath, string updateFolder = null);

    Task UploadAsync();

    bool HasExtraField();
}
