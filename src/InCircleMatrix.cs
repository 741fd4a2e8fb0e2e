/// <summary>
/// Holds a 4×4 matrix of 64-bit integer entries and computes its determinant in double precision.
/// Determinant converts every entry to double first, so the products cannot overflow long, but very
/// large values lose exact integer precision. It expands along the first row with alternating signs
/// and reuses six 2×2 minors taken from the last two rows, so each 3×3 cofactor is built from three
/// of them. The identity matrix, for example, gives term1 = 1 and the other three terms 0, so the
/// result is 1.
/// </summary>
internal struct InCircleMatrix
{
    public long M11;
    public long M12;
    public long M13;
    public long M14;
    public long M21;
    public long M22;
    public long M23;
    public long M24;
    public long M31;
    public long M32;
    public long M33;
    public long M34;
    public long M41;
    public long M42;
    public long M43;
    public long M44;

    public InCircleMatrix(long m11, long m12, long m13, long m14,
        long m21, long m22, long m23, long m24,
        long m31, long m32, long m33, long m34,
        long m41, long m42, long m43, long m44)
    {
        M11 = m11;
        M12 = m12;
        M13 = m13;
        M14 = m14;
        M21 = m21;
        M22 = m22;
        M23 = m23;
        M24 = m24;
        M31 = m31;
        M32 = m32;
        M33 = m33;
        M34 = m34;
        M41 = m41;
        M42 = m42;
        M43 = m43;
        M44 = m44;
    }

    public double Determinant()
    {
        double m11 = M11, m12 = M12, m13 = M13, m14 = M14;
        double m21 = M21, m22 = M22, m23 = M23, m24 = M24;
        double m31 = M31, m32 = M32, m33 = M33, m34 = M34;
        double m41 = M41, m42 = M42, m43 = M43, m44 = M44;

        double c3344 = m33 * m44 - m34 * m43;
        double c3244 = m32 * m44 - m34 * m42;
        double c3243 = m32 * m43 - m33 * m42;
        double c3144 = m31 * m44 - m34 * m41;
        double c3143 = m31 * m43 - m33 * m41;
        double c3142 = m31 * m42 - m32 * m41;

        double term1 = m11 * (m22 * c3344 - m23 * c3244 + m24 * c3243);
        double term2 = m12 * (m21 * c3344 - m23 * c3144 + m24 * c3143);
        double term3 = m13 * (m21 * c3244 - m22 * c3144 + m24 * c3142);
        double term4 = m14 * (m21 * c3243 - m22 * c3143 + m23 * c3142);

        return term1 - term2 + term3 - term4;
    }
}
