using System;
using System.Windows.Forms;

/// <summary>Caller names for <see cref="IDocumentNode"/> (the tabbed pages of a settings panel).</summary>
internal static class DocumentNodeSupportsExtensions
{
    /// <summary>Calls the handler whenever another page is selected.</summary>
    public static void __na89a02f3dcaaf4bffe019556(this IDocumentNode node, EventHandler handler)
    {
        if (node is TabControl tabs)
        {
            tabs.SelectedIndexChanged += handler;
        }
    }
}
