using System.Collections.Generic;
using FCore.objects;

public sealed partial class BoundingBox2
{
    /// <summary>The box around the groups' primary bounds.</summary>
    public BoundingBox2(List<ObjectGroup> groups) : this(groups, false)
    {
    }
}
