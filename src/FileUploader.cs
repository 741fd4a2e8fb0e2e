using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// Dit is een object dat aanroepen naar de API kan creeeren en deze uitvoert.
/// </summary>
internal sealed class FileUploader : ContextBase, IProgressReporter, System.IDisposable, IHttpTask
{
    private string url;
    private string filePath;
    private string extraValue;
    private string fileFieldName;
    private string extraFieldName;
    private System.Net.Http.HttpClient httpClient;

    #region Constructor

    /// <summary>
    /// de basis constructor
    /// </summary>
    /// <param name="pMessageCallback">de callback voor berichten</param>
    /// <param name="pLogCallback">de callback voor het loggen</param>
    /// <param name="pFileFormName">de naam van het formulierveld van het bestand</param>
    /// <param name="pFileName">de naam van het extra formulierveld</param>
    public FileUploader(MessageCallback pMessageCallback, LogCallback pLogCallback, string pFileFormName, string pFileName = null) : base(pMessageCallback, pLogCallback)
    {
        fileFieldName = pFileFormName;
        extraFieldName = pFileName;
    }

    #endregion

    #region Properties

    [System.Runtime.CompilerServices.SpecialName]
    public string GetUrl()
    {
        var fReturn = this;
        return fReturn.url;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetUrl(string pValue)
    {
        url = pValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetFilePath()
    {
        var fReturn = this;
        return fReturn.filePath;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFilePath(string pValue)
    {
        filePath = pValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetExtraValue()
    {
        var fReturn = this;
        return fReturn.extraValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetExtraValue(string pValue)
    {
        extraValue = pValue;
    }

    #endregion

    #region Start

    /// <summary>
    /// controleer of de upload gestart mag worden
    /// </summary>
    /// <param name="pApiUrl">het pad waarheen geupload moet worden.</param>
    /// <param name="pFilePath">het bestand dat mee gestuurd moet worden.</param>
    /// <param name="pUpdateFolder">de waarde van het extra formulierveld.</param>
    /// <returns>een lege string of de foutmelding</returns>
    public string Validate(string pApiUrl, string pFilePath, string pUpdateFolder = null)
    {
        // These values are stored before any check, so they are set even when validation fails.
        SetFilePath(pFilePath);
        SetUrl(pApiUrl);
        SetExtraValue(pUpdateFolder);

        // The checks run in this order: exists, is a file, is a valid zip, url, file field name,
        // extra field. The first one that fails returns its message.
        if (!File.Exists(pFilePath))
        {
            return string.Format(LocalizedStrings.LocalizedText2032484754(), pFilePath);
        }

        if (!FileSystemHelper.IsFile(pFilePath))
        {
            return string.Format(LocalizedStrings.LocalizedText3133(), pFilePath);
        }

        if (!FileSystemHelper.IsValidZip(pFilePath))
        {
            return string.Format(LocalizedStrings.LocalizedText3143(), pFilePath);
        }

        if (string.IsNullOrEmpty(GetUrl()))
        {
            return LocalizedStrings.ResourceText123() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText1772();
        }

        if (string.IsNullOrEmpty(fileFieldName))
        {
            return LocalizedStrings.ResourceText121() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText1772();
        }

        // An extra value without a field name to send it under is an error.
        if (!string.IsNullOrEmpty(pUpdateFolder) && string.IsNullOrEmpty(extraFieldName))
        {
            return LocalizedStrings.ResourceText124() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText1772();
        }

        if (!string.IsNullOrEmpty(extraFieldName) && string.IsNullOrEmpty(pUpdateFolder))
        {
            SetExtraValue(Path.GetFileName(pFilePath));
        }

        // An empty string means all checks passed.
        return string.Empty;
    }

    /// <summary>
    /// Start de operatie
    /// </summary>
    protected override void Execute()
    {
        // Execute returns as soon as the upload has started. The results arrive later through
        // Context.
        var task = UploadAsync();
    }

    #region Web

    /// <summary>
    /// Voer de upload uit
    /// </summary>
    /// <returns>de taak van de upload</returns>
    public async Task UploadAsync()
    {
        // Clears the flag so that a cancel from an earlier upload does not stop this one.
        CancelRequested = false;

        try
        {
            var uri = new Uri(GetUrl());
            using (var fileStream = new FileStream(GetFilePath(), FileMode.Open, FileAccess.Read))
            {
                using (httpClient = new HttpClient())
                {
                    // The boundary includes the current ticks, so each upload uses a different
                    // boundary.
                    using (var multiPartContent = new MultipartFormDataContent(EncodedStringTable.LookupString(-2032483884) + DateTime.Now.Ticks.ToString()))
                    {
                        // The file stream is wrapped so that progress is reported and ShouldCancel
                        // is checked while it is read. The form file name is the file name without
                        // its folder.
                        multiPartContent.Add(
                            new ProgressStreamContent(fileStream, GetProgressReporter(), () =>
                            {
                                return ShouldCancel();
                            }),
                            fileFieldName, Path.GetFileName(GetFilePath())
                        );

                        // The extra field is only sent when a field name was given. Its value
                        // comes from Validate.
                        if (!string.IsNullOrEmpty(extraFieldName))
                        {
                            var stringContent = new StringContent(GetExtraValue());
                            multiPartContent.Add(stringContent, extraFieldName);
                        }

                        var response = await httpClient.PostAsync(uri, multiPartContent);
                        // Cleared once the response arrives, so IsRunning returns false and Cancel
                        // no longer reaches this client.
                        httpClient = null;
                        if (response.IsSuccessStatusCode)
                        {
                            // The first argument is false for both success and an HTTP error
                            // status. Success passes the reason as the second argument, an error
                            // passes status plus reason as the third.
                            Context?.Invoke(false, ListUtil.Sanitize(response.ReasonPhrase), null);
                        }
                        else
                        {
                            Context?.Invoke(false, null, response.StatusCode.ToString() + EncodedStringTable.LookupString(-2032513939) + ListUtil.Sanitize(response.ReasonPhrase));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Every exception, including cancelled requests, is reported with true as the first
            // argument.
            httpClient = null;
            Context?.Invoke(true, null, LocalizedStrings.LocalizedText2032499196() + EncodedStringTable.LookupString(-2032513792) + System.Environment.NewLine + e.Message);
        }
    }

    /// <summary>
    /// Stop de operatie wanneer zoiets mag uitgevoerd worden
    /// </summary>
    public override void Cancel()
    {
        base.Cancel();
        // Pending requests are only cancelled while a client exists. Otherwise only the base
        // handling runs.
        if (httpClient != null)
        {
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032484293));
            httpClient.CancelPendingRequests();
        }
    }

    /// <summary>
    /// Geef aan of de upload nog loopt.
    /// </summary>
    /// <returns>true wanneer er een request bezig is</returns>
    public override bool IsRunning()
    {
        var fReturn = this;
        // Running means a client exists, from its creation until a response or an exception.
        return fReturn.httpClient != null;
    }

    /// <summary>
    /// Geef aan of er een extra formulierveld mee gestuurd wordt.
    /// </summary>
    /// <returns>een boolean</returns>
    public bool HasExtraField()
    {
        var fReturn = this;
        return !string.IsNullOrEmpty(fReturn.extraFieldName);
    }

    /// <summary>
    /// Check voor een request of het cancellen moet gebeuren.
    /// </summary>
    /// <returns>geef boolean</returns>
    private bool ShouldCancel()
    {
        var fReturn = this;
        return fReturn.CancelRequested;
    }

    #endregion

    #endregion
}
