/// <summary>The progress callback and failed check under the names the tasks call them.</summary>
public abstract partial class BackgroundTask
{
}
