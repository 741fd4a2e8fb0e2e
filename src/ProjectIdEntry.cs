/// <summary>
/// The project entry of a job folder's project file (an extra JSON value of ProjectManifest): the
/// id of the project, which names the model the job was made for. Property names are the JSON
/// names.
/// </summary>
internal sealed class ProjectIdEntry
{
    public string projectId { get; set; }
}
