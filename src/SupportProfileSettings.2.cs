/*
 * Stores which support profile is chosen as a Guid, Guid.Empty until set, converted through
 * GuidConverter.
 */
using System;

internal sealed class SupportProfileSettings : SettingsBase
{
    private Guid _supportId = Guid.Empty;

    [GuidConverter("SupportProfileId", null)]
    public Guid SupportProfileId
    {
        get
        {
            return _supportId;
        }
        set
        {
            _supportId = value;
        }
    }
}
