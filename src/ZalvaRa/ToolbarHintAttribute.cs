using SkiaSharp;

namespace ZalvaRa;

/// <summary>
/// Describes how a command is shown in the toolbar.
/// </summary>
/// <seealso cref="Attribute" />
internal sealed class ToolbarHintAttribute : Attribute
{
    /// <summary>
    /// The title
    /// </summary>
    private string title;

    /// <summary>
    /// The tooltip
    /// </summary>
    private string tooltip;

    /// <summary>
    /// The action
    /// </summary>
    private CommandCategory action;

    /// <summary>
    /// The icon
    /// </summary>
    private SKBitmap icon;

    /// <summary>
    /// The shortcut
    /// </summary>
    private string shortcut;

    /// <summary>
    /// The position
    /// </summary>
    private int position;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarHintAttribute" /> class.
    /// </summary>
    /// <param name="title">The title.</param>
    /// <param name="action">The action.</param>
    /// <param name="tooltip">The tooltip.</param>
    /// <param name="position">The position.</param>
    public ToolbarHintAttribute(string title, CommandCategory action, string tooltip, int position = 0)
    {
        // Title and Tooltip are stored exactly as passed. No null or empty check is made.
        Title = title;
        Tooltip = tooltip;
        Action = action;
        // Position is 0 when the argument is omitted.
        Position = position;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarHintAttribute" /> class.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="tooltip">The tooltip.</param>
    /// <param name="position">The position.</param>
    public ToolbarHintAttribute(CommandCategory action, string tooltip, int position = 0)
    {
        // This overload never sets Title, so it stays null. Neither constructor sets Icon or
        // Shortcut, so both remain null until assigned on the instance.
        Tooltip = tooltip;
        Action = action;
        Position = position;
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get => title;
        set => title = value;
    }

    /// <summary>
    /// Gets or sets the tooltip.
    /// </summary>
    /// <value>The tooltip.</value>
    public string Tooltip
    {
        get => tooltip;
        set => tooltip = value;
    }

    /// <summary>
    /// Gets or sets the action.
    /// </summary>
    /// <value>The action.</value>
    public CommandCategory Action
    {
        get => action;
        set => action = value;
    }

    /// <summary>
    /// Gets or sets the icon.
    /// </summary>
    /// <value>The icon.</value>
    public SKBitmap Icon
    {
        get => icon;
        set => icon = value;
    }

    /// <summary>
    /// Gets or sets the shortcut.
    /// </summary>
    /// <value>The shortcut.</value>
    public string Shortcut
    {
        get => shortcut;
        set => shortcut = value;
    }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>The position.</value>
    public int Position
    {
        get => position;
        set => position = value;
    }

    /// <summary>
    /// The icon under the name the help generator uses ([ImageAttribute] is this attribute).
    /// </summary>
    public SKBitmap Image
    {
        get => icon;
        set => icon = value;
    }

    /// <summary>
    /// The title under the name the help generator uses.
    /// </summary>
    public string Name
    {
        get => title;
        set => title = value;
    }

    /// <summary>
    /// The shortcut text under the name the help generator uses.
    /// </summary>
    public string Tag
    {
        get => shortcut;
        set => shortcut = value;
    }
}
