internal partial struct PlaneSplit
{
    public float X;

    public float Y;

    public float Z;

    public bool IsSet;

    /// <summary>
    /// True only when all three components equal zero. Negative zero counts as zero, and NaN never
    /// matches.
    /// </summary>
    public bool IsZAxisOnly()
    {
        if (Y == 0f && X == 0f && Z == 0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when exactly one component is zero and the other two are both strictly positive or both
    /// strictly negative, e.g. (0, 2, 3) or (-1, 0, -4). Two or more zeros give false.
    /// </summary>
    public bool HasSameSignPair()
    {
        if (X == 0f && Y > 0f && Z > 0f)
        {
            return true;
        }
        if (X == 0f && Y < 0f && Z < 0f)
        {
            return true;
        }
        if (Y == 0f && X > 0f && Z > 0f)
        {
            return true;
        }
        if (Y == 0f && X < 0f && Z < 0f)
        {
            return true;
        }
        if (Z == 0f && X > 0f && Y > 0f)
        {
            return true;
        }
        if (Z == 0f && X < 0f && Y < 0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of HasSameSignPair: one component is zero and the other two have strictly opposite
    /// signs, e.g. (2, 0, -1). (0, 2, 3) gives false.
    /// </summary>
    public bool HasOppositeSignPair()
    {
        if (X == 0f && Y > 0f && Z < 0f)
        {
            return true;
        }
        if (X == 0f && Y < 0f && Z > 0f)
        {
            return true;
        }
        if (Y == 0f && X > 0f && Z < 0f)
        {
            return true;
        }
        if (Y == 0f && X < 0f && Z > 0f)
        {
            return true;
        }
        if (Z == 0f && X > 0f && Y < 0f)
        {
            return true;
        }
        if (Z == 0f && X < 0f && Y > 0f)
        {
            return true;
        }
        return false;
    }
}
