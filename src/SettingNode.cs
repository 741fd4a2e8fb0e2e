using System.Net;
using System.Text;

/// <summary>
/// A section of the generated user manual: a title, the documentation entries of every toolbar
/// hint of its category, entries added by the manual builder, and sub-sections. The summary is
/// the linked table of contents, the details the section texts; both nest by level.
/// </summary>
internal sealed class SettingNode
{
    private readonly string title;
    private readonly CommandCategory category;
    private readonly int level;
    private readonly List<SettingNode> children = new List<SettingNode>();
    private readonly List<DocumentationEntry> entries = new List<DocumentationEntry>();
    private bool isHidden;

    /// <summary>
    /// Takes an entry for each hint of the given category, in the order of the hint list.
    /// </summary>
    public SettingNode(string title, CommandCategory category, int level, List<ToolbarHintAttribute> hints)
    {
        this.title = title ?? string.Empty;
        this.category = category;
        this.level = level;
        if (hints != null)
        {
            foreach (ToolbarHintAttribute hint in hints)
            {
                if (hint != null && hint.Action == category)
                {
                    entries.Add(new DocumentationEntry(hint));
                }
            }
        }
    }

    public string GetTitle()
    {
        return title;
    }

    public CommandCategory GetCategory()
    {
        return category;
    }

    public int GetLevel()
    {
        return level;
    }

    public List<SettingNode> GetChildren()
    {
        return children;
    }

    public List<DocumentationEntry> GetEntries()
    {
        return entries;
    }

    public bool IsHidden()
    {
        return isHidden;
    }

    /// <summary>
    /// A hidden section is left out of the table of contents; its text is still written.
    /// </summary>
    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    /// <summary>
    /// Anchor the table of contents links to.
    /// </summary>
    private string GetAnchor()
    {
        return category.ToString();
    }

    /// <summary>
    /// Writes this section's line of the table of contents, then its sub-sections', indented by
    /// level.
    /// </summary>
    public void WriteSummary(StringBuilder builder)
    {
        if (!isHidden)
        {
            builder.AppendLine("<div class=\"toc toc" + level + "\" style=\"margin-left:" + (level * 16) + "px\"><a href=\"#" + GetAnchor() + "\">" + WebUtility.HtmlEncode(title) + "</a></div>");
        }
        foreach (SettingNode child in children)
        {
            child.WriteSummary(builder);
        }
    }

    /// <summary>
    /// Writes this section's heading and entries, then its sub-sections'.
    /// </summary>
    public void WriteDetails(StringBuilder builder)
    {
        int heading = Math.Min(level + 1, 6);
        builder.AppendLine("<h" + heading + " id=\"" + GetAnchor() + "\">" + WebUtility.HtmlEncode(title) + "</h" + heading + ">");
        foreach (DocumentationEntry entry in entries)
        {
            entry.WriteHtml(builder);
        }
        foreach (SettingNode child in children)
        {
            child.WriteDetails(builder);
        }
    }
}
