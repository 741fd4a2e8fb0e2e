using FCore.io;

/// <summary>
/// Options that can be selected for Gumball.
/// </summary>
[FileType(FTypes.FGumballOptions)]
public partial struct GumballOptions : ISerializableSettings
{
    /// <summary>
    /// Being a struct, the mutating methods below change only the copy they are called on. A copy
    /// obtained from a property or a readonly field leaves the stored value unchanged.
    /// </summary>
    public bool PrimaryAll;

    public bool PrimaryFirst;

    public bool PrimarySecond;

    public bool SecondarySecond;

    public bool SecondaryFirst;

    public bool SecondaryAll;

    public bool ThirdFlag;

    public bool FourthFlag;

    /// <summary>
    /// Create gumball options with the specified flag groups.
    /// </summary>
    /// <param name="primary">Value of the primary group.</param>
    /// <param name="secondary">Value of the secondary group.</param>
    /// <param name="third">Value of the third flag.</param>
    /// <param name="fourth">Value of the fourth flag.</param>
    public GumballOptions(bool primary, bool secondary, bool third, bool fourth)
    {
        PrimaryAll = primary;
        PrimaryFirst = primary;
        PrimarySecond = primary;

        SecondaryAll = secondary;
        SecondaryFirst = secondary;
        SecondarySecond = secondary;

        ThirdFlag = third;
        FourthFlag = fourth;
    }

    /// <summary>
    /// Implementation of ISerializableSettings interface.
    /// </summary>
    /// <param name="r">A value reader.</param>
    public void Deserialize(IValueReader r)
    {
        SerializationHelper.LoadDepth(r);

        // Flags are read in the same order Write uses, which differs from the field order. Both
        // methods must change together.
        PrimaryAll = r.ReadFlag();
        PrimaryFirst = r.ReadFlag();
        PrimarySecond = r.ReadFlag();

        SecondaryAll = r.ReadFlag();
        SecondaryFirst = r.ReadFlag();
        SecondarySecond = r.ReadFlag();

        ThirdFlag = r.ReadFlag();
        FourthFlag = r.ReadFlag();

        _ = SerializationHelper.Depth;
    }

    /// <summary>
    /// Implementation of ISerializableSettings interface.
    /// </summary>
    /// <param name="w">A settings writer.</param>
    public void Serialize(SettingsWriter w)
    {
        // The count written here comes from PropertyCount and must equal the eight flags written
        // below.
        SerializationHelper.ApplyDepth(w, PropertyCount);

        w.WriteFlag(PrimaryAll);
        w.WriteFlag(PrimaryFirst);
        w.WriteFlag(PrimarySecond);

        w.WriteFlag(SecondaryAll);
        w.WriteFlag(SecondaryFirst);
        w.WriteFlag(SecondarySecond);

        w.WriteFlag(ThirdFlag);
        w.WriteFlag(FourthFlag);
    }

    /// <summary>
    /// Implementation of ISerializableSettings interface.
    /// </summary>
    public short PropertyCount => 8;

    /// <summary>
    /// Implementation of ISerializableSettings interface.
    /// </summary>
    /// <param name="p">Property count.</param>
    public void SetCount(short p)
    {
        //do nothing
    }

    /// <summary>
    /// True if both the primary group and its first flag are set.
    /// </summary>
    public bool CanUsePrimaryFirst()
    {
        // A first flag counts only while its group flag is also set.
        if (PrimaryAll)
        {
            return PrimaryFirst;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True if both the primary group and its second flag are set.
    /// </summary>
    public bool CanUsePrimarySecond()
    {
        if (PrimaryAll)
        {
            return PrimarySecond;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True if both the first and the second primary flag are set.
    /// </summary>
    public bool CanUsePrimarySecondFromFirst()
    {
        // Unlike the two checks above, this one ignores PrimaryAll.
        if (PrimaryFirst)
        {
            return PrimarySecond;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Set all flags.
    /// </summary>
    /// <param name="a">New value.</param>
    public void SetAll(bool a)
    {
        SetSecondaryGroup(a);
        SetPrimaryGroup(a);

        FourthFlag = a;
        ThirdFlag = a;
    }

    /// <summary>
    /// Clear every flag that is not set in the other options.
    /// </summary>
    /// <param name="other">Options to intersect with.</param>
    public void IntersectWith(GumballOptions other)
    {
        // This works as a per-flag AND: a flag stays set only if it is set in both. No flag is
        // ever switched on.
        if (!other.PrimaryAll)
        {
            PrimaryAll = false;
        }
        if (!other.PrimaryFirst)
        {
            PrimaryFirst = false;
        }
        if (!other.PrimarySecond)
        {
            PrimarySecond = false;
        }
        if (!other.SecondaryAll)
        {
            SecondaryAll = false;
        }
        if (!other.SecondaryFirst)
        {
            SecondaryFirst = false;
        }
        if (!other.SecondarySecond)
        {
            SecondarySecond = false;
        }
        if (!other.FourthFlag)
        {
            FourthFlag = false;
        }
        if (!other.ThirdFlag)
        {
            ThirdFlag = false;
        }
    }

    /// <summary>
    /// Set the flags for a link kind.
    /// </summary>
    /// <param name="o">Link kind.</param>
    public void ApplyFirstPreset(LinkKind o)
    {
        // Single leaves only PrimaryAll and PrimaryFirst set.
        if (o == LinkKind.Single)
        {
            SetPrimaryGroup(false);
            PrimaryAll = true;
            PrimaryFirst = true;

            SetSecondaryGroup(false);

            FourthFlag = false;
            ThirdFlag = false;

            return;
        }

        if (o == LinkKind.None)
        {
            SetPrimaryGroup(false);
            SetSecondaryGroup(false);

            FourthFlag = false;
            ThirdFlag = false;

            return;
        }

        // This branch sets the whole primary group. Any LinkKind value not tested here leaves the
        // flags as they are.
        if (o == LinkKind.Linear ||
            o == LinkKind.Planar ||
            o == LinkKind.Spatial)
        {
            SetPrimaryGroup(true);
            SetSecondaryGroup(false);

            FourthFlag = false;
            ThirdFlag = false;
        }
    }

    /// <summary>
    /// Set the flags for an end kind.
    /// </summary>
    /// <param name="o">End kind.</param>
    public void ApplySecondPreset(EndKind o)
    {
        // Open leaves only PrimaryAll and PrimaryFirst set in the primary group.
        if (o == EndKind.Open)
        {
            SetPrimaryGroup(true);
            PrimarySecond = false;

            SetSecondaryGroup(false);

            FourthFlag = false;
            ThirdFlag = false;

            return;
        }

        // Joined and Closed clear both groups and set only the third and fourth flags.
        if (o == EndKind.Joined ||
            o == EndKind.Closed)
        {
            SetPrimaryGroup(false);
            SetSecondaryGroup(false);

            FourthFlag = true;
            ThirdFlag = true;

            return;
        }

        // Any EndKind value not tested here leaves the flags as they are.
        if (o == EndKind.Flat ||
            o == EndKind.Square ||
            o == EndKind.Round)
        {
            SetPrimaryGroup(true);
            SetSecondaryGroup(false);

            FourthFlag = false;
            ThirdFlag = true;
        }
    }

    /// <summary>
    /// Helper.
    /// Set all flags of the primary group.
    /// </summary>
    /// <param name="b">New value.</param>
    public void SetPrimaryGroup(bool b)
    {
        PrimaryFirst = b;
        PrimarySecond = b;
        PrimaryAll = b;
    }

    /// <summary>
    /// Helper.
    /// Set all flags of the secondary group.
    /// </summary>
    /// <param name="b">New value.</param>
    public void SetSecondaryGroup(bool b)
    {
        SecondaryFirst = b;
        SecondarySecond = b;
        SecondaryAll = b;
    }
}
