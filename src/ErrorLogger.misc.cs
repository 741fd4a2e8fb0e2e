internal abstract partial class ErrorLogger
{
    /// <summary>Shows an information message with the given caption (the one-argument form uses the default caption).</summary>
    public void __n2e56e955467cebef59fe7d30(string text, string caption) => ShowInfo(text, caption);

    /// <summary>The message SaveAsTool shows through AppHost.GetMain() when no model is loaded.</summary>
    public void ShowGlobalMessage(string text) => ShowMessage(text);
}
