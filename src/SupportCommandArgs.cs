using System;

/// <summary>
/// Console arguments of the support command (SupportCommand2): the parts (PartBase) and the
/// support profile to use; an empty profile id keeps the current profile.
/// </summary>
internal sealed class SupportCommandArgs : PartBase
{
    private Guid supportProfileId = Guid.Empty;

    [GuidConverter("SupportProfileId", null)]
    public Guid SupportProfileId
    {
        get { return supportProfileId; }
        set { supportProfileId = value; }
    }

    /// <summary>The parts to support (filled by the argument check).</summary>
    public System.Collections.Generic.List<FCore.objects.RenderContext> xqv
    {
        get { return StlObjects; }
    }

    /// <summary>Parses and checks the arguments; false stops the command.</summary>
    public bool CheckArguments(params string[] args)
    {
        return ValidateAttributes(args);
    }
}
