/*
 * Search filter holding one support profile id, exposed to a GUID property editor, which starts as
 * Guid.Empty until set.
 */
using System;

internal sealed class SupportProfileSettings : PartSearchFilter
{
    private Guid supportProfileId = Guid.Empty;
    public SupportProfileSettings()
    {
    }

    [GuidPropertyEditor("SupportProfileId", null)]
    public Guid SupportProfileId
    {
        get
        {
            return this.supportProfileId;
        }
        set
        {
            this.supportProfileId = value;
        }
    }
}
