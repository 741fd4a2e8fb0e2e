/*
 * Holds a symmetric 3x3 quadratic form A (six upper-triangle entries), a vector B and a constant
 * C, so Evaluate returns pᵀAp + 2B·p + C. The plane constructor sets A = nnᵀ, B = -A·p and C =
 * p·A·p, which makes the value (n·(x-p))²: zero on the plane through the point. Quadrics are
 * summed with the pair constructor or AddScaled, and TrySolve finds the point where the summed
 * form is smallest.
 */
using System;

internal struct Quadric {
    public double A00;
    public double A01;
    public double A02;
    public double A11;
    public double A12;
    public double A22;
    public double B0;
    public double B1;
    public double B2;
    public double C;
    public static readonly Quadric Zero;
    public Quadric(ref Point3D2 normal, ref Point3D2 point) {
        A00 = normal.X * normal.X;
        A01 = normal.X * normal.Y;
        A02 = normal.X * normal.Z;
        A11 = normal.Y * normal.Y;
        A12 = normal.Y * normal.Z;
        A22 = normal.Z * normal.Z;
        // A struct constructor must assign every field before calling an instance method such as
        // MultiplyMatrix.
        B0 = B1 = B2 = C = 0;
        Point3D2 product = MultiplyMatrix(ref point);
        B0 = -product.X;
        B1 = -product.Y;
        B2 = -product.Z;
        // C becomes (n·p)², so the constant term cancels the cross terms at the point itself.
        Point3D2.Dot(ref point, ref product, out C);
    }
    public Quadric(ref Quadric first, ref Quadric second) {
        A00 = first.A00 + second.A00;
        A01 = first.A01 + second.A01;
        A02 = first.A02 + second.A02;
        A11 = first.A11 + second.A11;
        A12 = first.A12 + second.A12;
        A22 = first.A22 + second.A22;
        B0 = first.B0 + second.B0;
        B1 = first.B1 + second.B1;
        B2 = first.B2 + second.B2;
        C = first.C + second.C;
    }
    static Quadric() {
        Quadric zero = new Quadric();
        zero.A00 = 0;
        zero.A01 = 0;
        zero.A02 = 0;
        zero.A11 = 0;
        zero.A12 = 0;
        zero.A22 = 0;
        zero.B0 = 0;
        zero.B1 = 0;
        zero.B2 = 0;
        zero.C = 0;
        Zero = zero;
    }
    /// <summary>
    /// Each off-diagonal field stands for both of its mirrored entries of A.
    /// </summary>
    private Point3D2 MultiplyMatrix(ref Point3D2 point) {
        double x = A00 * point.X + A01 * point.Y + A02 * point.Z;
        double y = A01 * point.X + A11 * point.Y + A12 * point.Z;
        double z = A02 * point.X + A12 * point.Y + A22 * point.Z;
        Point3D2 result = new Point3D2(x, y, z);
        return result;
    }
    /// <summary>
    /// Lets callers weight a quadric; a factor of -1 removes one that was added before.
    /// </summary>
    public void AddScaled(double factor, ref Quadric other) {
        A00 += factor * other.A00;
        A01 += factor * other.A01;
        A02 += factor * other.A02;
        A11 += factor * other.A11;
        A12 += factor * other.A12;
        A22 += factor * other.A22;
        B0 += factor * other.B0;
        B1 += factor * other.B1;
        B2 += factor * other.B2;
        C += factor * other.C;
    }
    public double Evaluate(ref Point3D2 point) {
        double x = A00 * point.X + A01 * point.Y + A02 * point.Z;
        double y = A01 * point.X + A11 * point.Y + A12 * point.Z;
        double z = A02 * point.X + A12 * point.Y + A22 * point.Z;
        return point.X * x + point.Y * y + point.Z * z + 2 * (point.X * B0 + point.Y * B1 + point.Z * B2) + C;
    }
    public bool TrySolve(ref Point3D2 result, double epsilon) {
        // These are the cofactors of A; a symmetric matrix has a symmetric adjugate, so six values
        // suffice.
        double c00 = A22 * A11 - A12 * A12;
        double c01 = A02 * A12 - A22 * A01;
        double c02 = A01 * A12 - A02 * A11;
        double c11 = A22 * A00 - A02 * A02;
        double c12 = A01 * A02 - A00 * A12;
        double c22 = A00 * A11 - A01 * A01;
        double det = A00 * c00 + A01 * c01 + A02 * c02;
        // The threshold is 1000 × epsilon: with epsilon 1e-9, |det| must exceed 1e-6. A single
        // plane or parallel planes give a singular A; result is then left unchanged.
        if (System.Math.Abs(det) > 1000 * epsilon) {
            det = 1 / det;
            c00 *= det;
            c01 *= det;
            c02 *= det;
            c11 *= det;
            c12 *= det;
            c22 *= det;
            double x = c00 * B0 + c01 * B1 + c02 * B2;
            double y = c01 * B0 + c11 * B1 + c12 * B2;
            double z = c02 * B0 + c12 * B1 + c22 * B2;
            // The minimum solves A·x = -B, hence the negation of the inverse times B.
            result = new Point3D2(-x, -y, -z);
            return true;
        }
        return false;
    }
}
