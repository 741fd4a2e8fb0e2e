internal abstract partial class ErrorLogger
{
    /// <summary>The message SaveAsTool shows through AppHost.GetMain() when no model is loaded.</summary>
    public void ShowGlobalMessage(string text) => ShowMessage(text);
}
