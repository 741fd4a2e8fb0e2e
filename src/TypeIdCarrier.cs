/*
 * Settings holding one GUID, TypeId, which defaults to Guid.Empty.
 */
using System;

internal sealed class TypeIdCarrier : SettingsBase
{
    private Guid _typeId = Guid.Empty;

    [GuidConverter("TypeId", null)]
    public Guid TypeId { get => _typeId; set => _typeId = value; }
}
