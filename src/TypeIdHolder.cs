/*
 * Holds one Guid, Guid.Empty until set, exposed as TypeId and marked for a Guid property editor.
 */
using System;

sealed class TypeIdHolder : AttributeDescriber
{
    private Guid typeId = Guid.Empty;

    public TypeIdHolder()
    {
    }

    [GuidPropertyEditor("TypeId", null)]
    public Guid TypeId
    {
        get
        {
            return typeId;
        }
        set
        {
            typeId = value;
        }
    }
}
