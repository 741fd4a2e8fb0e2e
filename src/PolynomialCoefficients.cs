/// <summary>
/// Holds three float coefficients and a flag, and sorts their sign pattern: all zero, or exactly
/// one zero with the other two sharing a strict sign or having opposite signs. IsInverted is not
/// read by any of the checks. PlacedItem stores a Triangle6 with three integers.
/// </summary>
internal struct PolynomialCoefficients
{
    public float Alpha;
    public float Beta;
    public float Gamma;

    public bool IsInverted;

    public bool IsZero()
    {
        if (this.Alpha == 0 && this.Beta == 0 && this.Gamma == 0)
            return true;
        return false;
    }

    /// <summary>
    /// True only when exactly one coefficient is zero and the other two have the same strict sign.
    /// (0, 2, 5) passes; (0, 2, -5), (0, 0, 3) and (1, 2, 3) do not.
    /// </summary>
    public bool IsMonotone()
    {
        if (this.Alpha == 0 && this.Beta > 0 && this.Gamma > 0)
            return true;
        if (this.Alpha == 0 && this.Beta < 0 && this.Gamma < 0)
            return true;

        if (this.Beta == 0 && this.Alpha > 0 && this.Gamma > 0)
            return true;
        if (this.Beta == 0 && this.Alpha < 0 && this.Gamma < 0)
            return true;

        if (this.Gamma == 0 && this.Alpha > 0 && this.Beta > 0)
            return true;
        if (this.Gamma == 0 && this.Alpha < 0 && this.Beta < 0)
            return true;

        return false;
    }

    /// <summary>
    /// Mirrors IsMonotone, but the remaining two coefficients need opposite strict signs, so (3, 0,
    /// -1) passes. With no zero or two zeros, both checks return false.
    /// </summary>
    public bool IsAlternating()
    {
        if (this.Alpha == 0 && this.Beta > 0 && this.Gamma < 0)
            return true;
        if (this.Alpha == 0 && this.Beta < 0 && this.Gamma > 0)
            return true;

        if (this.Beta == 0 && this.Alpha > 0 && this.Gamma < 0)
            return true;
        if (this.Beta == 0 && this.Alpha < 0 && this.Gamma > 0)
            return true;

        if (this.Gamma == 0 && this.Alpha > 0 && this.Beta < 0)
            return true;
        if (this.Gamma == 0 && this.Alpha < 0 && this.Beta > 0)
            return true;

        return false;
    }
}

internal sealed class PlacedItem : ObjectBase
{
    #region MEMORY ======
    public Triangle6 Model;

    /// <summary>
    /// The constructor stores faceIndex in Row, vertexStart in Column and vertexCount in Level.
    /// </summary>
    public PlacedItem(
      Triangle6 model,
      int faceIndex, int vertexStart, int vertexCount)
    {
        Row = faceIndex;
        Column = vertexStart;
        Level = vertexCount;
        Model = model;
    }

    public int Row;

    public int Column;

    public int Level;
    #endregion MEMORY ===
}
