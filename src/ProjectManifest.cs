/*
 * Maps a project manifest from JSON: known fields bind to typed properties, and every other field
 * goes into ExtraValues. ReadProjectExtras makes sure printParameters exists and applies printer
 * defaults. It then looks through the extra values for one key, reads that value as a project-id
 * entry and passes its projectId on as the selected model name.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ProjectManifest
{
    #region - Properties -
    public string Id { get; set; }
    public string version { get; set; }
    public MaterialParameters materialParameters { get; set; }
    public ScreenGeometry printParameters { get; set; }
    public SupportOptions placementParameters { get; set; }
    public List<ChangeLogEntry> modifications { get; set; }
    public List<string> models { get; set; }

    /// <summary>
    /// System.Text.Json fills this with each JSON property that has no matching member. It stays
    /// null when there are none.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues { get; set; }
    #endregion

    #region - Methods -
    #region Public Methods
    public void ReadProjectExtras()
    {
        if (printParameters == null)
            printParameters = new ScreenGeometry();
        // Defaults are applied whether the object was just created or read from the file.
        printParameters.ApplyPrinterDefaults();

        if (ExtraValues != null)
        {
            foreach (KeyValuePair<string, JsonElement> entry in ExtraValues)
            {
                if (!entry.Key.Equals(EncodedStringTable.LookupString(-2032617999)))
                    continue;

                // A value that doesn't fit ProjectIdEntry makes Deserialize throw. A null result
                // skips the call.
                ProjectIdEntry projectInfo = JsonSerializer.Deserialize<ProjectIdEntry>(entry.Value, JsonFile.CreateJsonOptions(false));
                if (projectInfo != null)
                    PrintSessionLoader.SetSelectedModelName(projectInfo.projectId);
            }
        }
    }
    #endregion
    #endregion
}
