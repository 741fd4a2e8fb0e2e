using System;
using System.Windows.Forms;

/// <summary>Caller names for <see cref="IDocumentNode"/> (the tabbed pages of a settings panel).</summary>
internal static class DocumentNodeExtensions
{
    /// <summary>Calls the handler whenever another page is selected.</summary>
    public static void AddPageChangedHandler(this IDocumentNode node, EventHandler handler)
    {
        if (node is TabControl tabs)
        {
            tabs.SelectedIndexChanged += handler;
        }
    }
}
