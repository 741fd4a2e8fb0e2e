using System;

/// <summary>
/// Console argument of the support profile command (SupportProfileCommand2): the id of the
/// support profile to select.
/// </summary>
internal sealed class CommandArgs2 : AttributeDescriber
{
    [GuidPropertyEditor("SupportProfileId", null)]
    public Guid value { get; set; } = Guid.Empty;

    /// <summary>Reads the arguments; false when they do not fit.</summary>
    public bool Match(params string[] args) => Parse(args);

    /// <summary>The usage text listing the argument.</summary>
    public string GetInputText() => GetUsage();
}
