using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>
/// A section of the generated help page: a title for one settings page, free entries, the
/// commands whose toolbar hint belongs to that page, and child sections. WriteIndex writes the index
/// (navigation list) and WriteBody the body.
/// </summary>
internal sealed class HelpNode
{
    private readonly string title;
    private readonly SettingsPage page;
    private readonly int level;
    private readonly List<ZalvaRa.ToolbarHintAttribute> attributes;
    private readonly List<HelpEntry> entries = new List<HelpEntry>();
    private readonly List<HelpNode> children = new List<HelpNode>();
    private bool expanded;

    public HelpNode(string title, SettingsPage page, int level, List<ZalvaRa.ToolbarHintAttribute> attributes)
    {
        this.title = title;
        this.page = page;
        this.level = level;
        this.attributes = attributes ?? new List<ZalvaRa.ToolbarHintAttribute>();
    }

    public List<HelpEntry> GetEntries() => entries;

    public List<HelpNode> GetChildren() => children;

    /// <summary>
    /// Shows the section open in the navigation.
    /// </summary>
    public void SetExpanded(bool value) => expanded = value;

    private string Anchor => page.ToString();

    /// <summary>
    /// Writes this section and its children as nested list items of the navigation.
    /// </summary>
    public void WriteIndex(StringBuilder index)
    {
        index.Append("<li class=\"level").Append(level).Append(expanded ? " expanded" : string.Empty).Append("\">");
        index.Append("<a href=\"#").Append(Anchor).Append("\">").Append(WebUtility.HtmlEncode(title)).Append("</a>");
        if (children.Count > 0)
        {
            index.Append("<ul>");
            foreach (HelpNode child in children)
                child.WriteIndex(index);
            index.Append("</ul>");
        }
        index.Append("</li>\n");
    }

    /// <summary>
    /// Writes the heading, the entries and one paragraph per command of this page, then the
    /// children.
    /// </summary>
    public void WriteBody(StringBuilder body)
    {
        int heading = System.Math.Min(level + 1, 6);
        body.Append("<section id=\"").Append(Anchor).Append("\">");
        body.Append("<h").Append(heading).Append('>').Append(WebUtility.HtmlEncode(title)).Append("</h").Append(heading).Append(">\n");
        foreach (HelpEntry entry in entries)
        {
            body.Append("<p><b>").Append(WebUtility.HtmlEncode(entry.Name)).Append("</b> ")
                .Append(WebUtility.HtmlEncode(entry.Text)).Append("</p>\n");
        }
        foreach (ZalvaRa.ToolbarHintAttribute attribute in attributes.Where(a => a.Action.ToString() == page.ToString()))
        {
            body.Append("<p><b>").Append(WebUtility.HtmlEncode(attribute.Title ?? string.Empty)).Append("</b>");
            if (!string.IsNullOrEmpty(attribute.Shortcut))
                body.Append(" (").Append(WebUtility.HtmlEncode(attribute.Shortcut)).Append(')');
            body.Append(' ').Append(WebUtility.HtmlEncode(attribute.Tooltip ?? string.Empty)).Append("</p>\n");
        }
        body.Append("</section>\n");
        foreach (HelpNode child in children)
            child.WriteBody(body);
    }
}
