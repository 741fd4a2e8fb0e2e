/// <summary>
/// Quaternion stored as a Vector33 vector part plus a scalar w. It has arithmetic, normalization,
/// inversion and spherical interpolation, converts to Euler angles and axis-angle form, and builds
/// from a rotation matrix. Most static operations have a by-value form and a ref/out form that
/// compute the same formula, and many instance helpers just forward to another member, so
/// GetVector, CopyVector and GetVectorPart all return the same field. Normalize and Conjugate
/// change the instance in place, while Normalized and Conjugated work on a struct copy and leave
/// the original unchanged. Equality compares the vector part and w exactly, with no tolerance.
/// </summary>
public struct Quaternion : System.IEquatable<Quaternion> {
    // default quaternion:
    // - x: 0
    // - y: 0
    // - z: 0
    // - w: 1
    public static readonly Quaternion Identity = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
    private Vector33 xyz;
    private float w;

    public Quaternion(Vector33 a, float d) {
        xyz = a;
        w = d;
    }

    public Quaternion(float a, float d, float o, float t) :
        this(new Vector33(a, d, o), t) {
    }

    public Vector33 CopyVector() => this.GetVectorPart();

    public Vector33 GetVector() => this.GetVectorPart();

    /// <summary>Same as Length (other copy's name).</summary>
    public float Norm() => this.Length();

    /// <summary>Same as LengthSquared (other copy's name).</summary>
    public float NormSquared() => this.LengthSquared();

    public Quaternion NormalizedCopy() => this.Normalized();

    public Quaternion ConjugatedCopy() => this.Conjugated();

    /// <summary>
    /// Forwards to SetVectorPart, which replaces all three vector components at once.
    /// </summary>
    public void SetVector(Vector33 a) {
        this.SetVectorPart(a);
    }

    /// <summary>
    /// Gets the imaginary (vector) component of this instance.
    /// </summary>
    public Vector33 GetVectorPart() {
        return this.xyz;
    }

    /// <summary>
    /// Sets the imaginary (vector) component of this instance.
    /// </summary>
    public void SetVectorPart(Vector33 a) {
        this.xyz = a;
    }

    /// <summary>
    /// The component getters and setters below read and write the fields of the stored vector part.
    /// </summary>
    public float GetX() => this.xyz.X;

    public void SetX(float a) {
        this.xyz.X = a;
    }

    public float GetY() => this.xyz.Y;

    public void SetY(float a) {
        this.xyz.Y = a;
    }

    public float GetZ() => this.xyz.Z;

    public void SetZ(float a) {
        this.xyz.Z = a;
    }

    /// <summary>
    /// Gets the real component of this instance.
    /// </summary>
    public float GetW() {
        return this.w;
    }

    /// <summary>
    /// Sets the real component of this instance.
    /// </summary>
    public void SetW(float a) {
        this.w = a;
    }

    /// <summary>
    /// Uses the yaw-pitch-roll formulas and returns radians as given by System.Math. Z comes from
    /// atan2 of the z terms, Y from asin and X from atan2 of the x terms. For Identity (0,0,0,1)
    /// every atan2 gets (0,1) and asin gets 0, so the result is (0,0,0). No normalization is done
    /// first, so the formulas expect a unit quaternion.
    /// </summary>
    public Vector33 ToEulerAngles() {
        Vector33 res = Vector33.Zero;
        // yaw (z-axis rotation)
        res.Z = (float)System.Math.Atan2(2.0f * (this.w * this.GetZ() + this.GetX() * this.GetY()), 1.0f - 2.0f * (this.GetY() * this.GetY() + this.GetZ() * this.GetZ()));
        // pitch (y-axis rotation)
        res.Y = (float)System.Math.Asin(2.0f * (this.w * this.GetY() - this.GetZ() * this.GetX()));
        // roll (x-axis rotation)
        res.X = (float)System.Math.Atan2(2.0f * (this.w * this.GetX() + this.GetY() * this.GetZ()), 1.0f - 2.0f * (this.GetX() * this.GetX() + this.GetY() * this.GetY()));
        return res;
    }

    /// <summary>
    /// Splits the Vector4 from GetAxisAngle into its xyz axis and its W angle.
    /// </summary>
    public void ToAxisAngle(out Vector33 a, out float d) {
        Vector4 v0 = this.GetAxisAngle();
        a = v0.GetXyz();
        d = v0.W;
    }

    /// <summary>
    /// Packs the rotation axis into xyz and the angle, in radians, into W.
    /// </summary>
    public Vector4 GetAxisAngle() {
        // Normalise this instance to avoid artifacts due to precision loss.
        Quaternion q = this;
        // Only a w outside [-1,1] triggers normalization, which keeps Acos inside its domain; a
        // non-unit quaternion with |w| at most 1 is used as it is.
        if (System.Math.Abs(q.GetW()) > 1.0)
            q.Normalize();

        Vector4 res = default;
        // The angle is twice acos(w): w = 0 gives π and w = 1 gives 0.
        res.W = 2 * (float)System.Math.Acos(q.GetW());

        // If w is close to 1, one of the denominators below can get close to zero,
        // and lead to artifacts. The result of acos is also undefined.
        float den = (float)System.Math.Sqrt(1.0 - (q.GetW() * q.GetW()));
        // den is sin of the half angle, so for a unit quaternion the division yields a unit axis.
        // For Identity, w = 1 makes den 0, so the axis falls back to UnitX with angle 0.
        res.SetXyz(den <= 0.0001f ?
                    Vector33.UnitX :
                    q.GetVectorPart() / den);

        return res;
    }

    public float Length() {
        // w squared is formed in double before the vector part's squared length is added and the
        // root is taken.
        return (float)System.Math.Sqrt((double)this.GetW() * this.GetW() + this.GetVectorPart().LengthSquared());
    }

    public float LengthSquared() {
        return (this.GetW() * this.GetW()) + this.GetVectorPart().LengthSquared();
    }

    public Quaternion Normalized() {
        Quaternion q = this;
        q.Normalize();
        return q;
    }

    public void Conjugate() {
        this.SetVectorPart(-this.GetVectorPart());
    }

    public Quaternion Conjugated() {
        Quaternion q = this;
        q.Conjugate();
        return q;
    }

    public void Normalize() {
        // Scales by the reciprocal of the length: (0,0,0,2) has length 2, so each component is
        // multiplied by 0.5, giving (0,0,0,1).
        float scale = 1 / this.Length();
        this.SetVectorPart(this.GetVectorPart() * scale);
        this.SetW(this.GetW() * scale);
    }

    public void NegateVector() {
        this.SetVectorPart(-this.GetVectorPart());
    }

    /// <summary>
    /// Adds component by component; the ref form and operator + give the same result.
    /// </summary>
    public static Quaternion Add(Quaternion a, Quaternion d) => new Quaternion(a.GetVectorPart() + d.GetVectorPart(), a.GetW() + d.GetW());

    public static void Add(ref Quaternion a, ref Quaternion d, out Quaternion o) {
        o = new Quaternion(a.GetVectorPart() + d.GetVectorPart(), a.GetW() + d.GetW());
    }

    public static Quaternion Subtract(Quaternion a, Quaternion d) => new Quaternion(a.GetVectorPart() - d.GetVectorPart(), a.GetW() - d.GetW());

    public static void Subtract(ref Quaternion a, ref Quaternion d, out Quaternion o) {
        o = new Quaternion(a.GetVectorPart() - d.GetVectorPart(), a.GetW() - d.GetW());
    }

    // Grassman product
    public static Quaternion Compose(Quaternion a, Quaternion d) {
        // Product a·d: vector part d.w·a.v + a.w·d.v + a.v×d.v, scalar a.w·d.w − a.v·d.v. With a =
        // (1,0,0,0) and d = (0,1,0,0), the cross product is (0,0,1) and the scalar is 0, giving
        // (0,0,1,0). Swapping the arguments flips the cross product, so order matters.
        return new Quaternion(
          d.GetW() * a.GetVectorPart() + a.GetW() * d.GetVectorPart() + Vector33.Cross(a.GetVectorPart(), d.GetVectorPart()),
          (a.GetW() * d.GetW()) - Vector33.Dot(a.GetVectorPart(), d.GetVectorPart()));
    }

    // Grassman product
    public static void Compose(ref Quaternion a, ref Quaternion d, out Quaternion o) {
        // The whole new value is built before o is assigned, so o may be the same variable as a or
        // d.
        o = new Quaternion(
          d.GetW() * a.GetVectorPart() + a.GetW() * d.GetVectorPart() + Vector33.Cross(a.GetVectorPart(), d.GetVectorPart()),
          (a.GetW() * d.GetW()) - Vector33.Dot(a.GetVectorPart(), d.GetVectorPart()));
    }

    // Grassman product
    public static Quaternion Multiply(Quaternion a, Quaternion d) {
        // Same formula as Compose; operator * uses the ref overload below.
        return new Quaternion(
          d.GetW() * a.GetVectorPart() + a.GetW() * d.GetVectorPart() + Vector33.Cross(a.GetVectorPart(), d.GetVectorPart()),
          (a.GetW() * d.GetW()) - Vector33.Dot(a.GetVectorPart(), d.GetVectorPart()));
    }

    // Grassman product
    public static void Multiply(ref Quaternion a, ref Quaternion d, out Quaternion o) {
        o = new Quaternion(
          d.GetW() * a.GetVectorPart() + a.GetW() * d.GetVectorPart() + Vector33.Cross(a.GetVectorPart(), d.GetVectorPart()),
          (a.GetW() * d.GetW()) - Vector33.Dot(a.GetVectorPart(), d.GetVectorPart()));
    }

    /// <summary>
    /// Multiplies all four components by d, w included; both float operator * overloads produce the
    /// same values.
    /// </summary>
    public static void Scale(ref Quaternion a, float d, out Quaternion o) {
        o = new Quaternion(a.GetX() * d, a.GetY() * d, a.GetZ() * d, a.GetW() * d);
    }

    public static Quaternion Scale(Quaternion a, float d) => new Quaternion(a.GetX() * d, a.GetY() * d, a.GetZ() * d, a.GetW() * d);

    /// <summary>
    /// Returns the conjugate of the specified quaternion.
    /// </summary>
    public static Quaternion NegateVector(Quaternion a) => new Quaternion(-a.GetVectorPart(), a.GetW());

    /// <summary>
    /// Returns the conjugate of the specified <see cref="Quaternion"/> in the output parameter.
    /// </summary>
    /// <param name="a">The <see cref="Quaternion"/> which's conjugate needs to be returned.</param>
    /// <param name="d">The <see cref="Quaternion"/> to store the result.</param>
    public static void NegateVector(ref Quaternion a, out Quaternion d) {
        // Flips the vector part and keeps w, the same as Conjugate; for a unit quaternion this is
        // also the inverse.
        d = new Quaternion(-a.GetVectorPart(), a.GetW());
    }

    /// <summary>
    /// Returns the inverse of given <see cref="Quaternion"/>.
    /// </summary>
    /// <param name="a">The <see cref="Quaternion"/> which's inverse needs to be returned.</param>
    /// <returns>The inverted <see cref="Quaternion"/>.</returns>
    public static Quaternion Inverse(Quaternion a) {
        // Forwards to the ref overload, which handles the zero case.
        Inverse(ref a, out Quaternion res);
        return res;
    }

    /// <summary>
    /// Returns the inverse of given <see cref="Quaternion"/> in the output parameter.
    /// </summary>
    /// <param name="a">The <see cref="Quaternion"/> which's inverse needs to be returned.</param>
    /// <param name="d">The inverted <see cref="Quaternion"/>.</param>
    public static void Inverse(ref Quaternion a, out Quaternion d) {
        // The inverse is the conjugate divided by the squared norm: (0,0,0,2) has norm² 4, giving
        // (0,0,0,0.5), and the product of the two is (0,0,0,1).
        float quatNormSqr = a.LengthSquared();
        if (quatNormSqr != 0.0f) {
            float invNorm = 1.0f / quatNormSqr;
            d = new Quaternion(-a.GetVectorPart() * invNorm, a.GetW() * invNorm);
        }
        else {
            // In case of singularity (dividing by zero) return the input quaternion.
            d = a;
        }
    }

    public static Quaternion Normalize(Quaternion a) {
        Normalize(ref a, out Quaternion res);
        return res;
    }

    public static void Normalize(ref Quaternion a, out Quaternion d) {
        // Same scaling as the instance Normalize, with the result written to d and the input left
        // as it is.
        float n = 1 / a.Length();
        d = new Quaternion(a.GetVectorPart() * n, a.GetW() * n);
    }

    public static Quaternion CreateFromAxisAngle(Vector33 a, float d) {
        // A zero-length axis has no direction, so Identity comes back for any angle.
        if (a.LengthSquared() == 0.0) {
            return Identity;
        }

        Quaternion result = Identity;

        // The quaternion uses half the angle: axis (0,0,2) with angle π becomes unit axis (0,0,1)
        // and half angle π/2, giving (0,0,1,0).
        d *= 0.5f;
        a.Normalize();

        result.SetVectorPart(a * (float)System.Math.Sin(d));
        result.SetW((float)System.Math.Cos(d));

        // Normalizing brings the result back to unit length after rounding in Sin and Cos.
        return Normalize(result);
    }

    public static Quaternion CreateFromRotationMatrix(Matrix32 a) {
        CreateFromRotationMatrix(ref a, out Quaternion result);
        return result;
    }

    public static void CreateFromRotationMatrix(ref Matrix32 a, out Quaternion d) {
        // The branch is chosen so that the square root, and so the divisor, comes from the largest
        // quantity. A positive trace solves for w first; otherwise the largest diagonal entry
        // (Row0.X, Row1.Y or Row2.Z) picks x, y or z.
        float num8 = a.Trace();
        if (num8 > 0.0) {
            // num is 4w. If the trace is 3, as for an identity matrix, num = sqrt(4)·2 = 4 and w =
            // 1, and the zero off-diagonal differences give Identity.
            float num = (float)System.Math.Sqrt(num8 + 1.0) * 2f;
            float num2 = 1f / num;
            d.w = num * 0.25f;
            d.xyz.X = (a.Row2.Y - a.Row1.Z) * num2;
            d.xyz.Y = (a.Row0.Z - a.Row2.X) * num2;
            d.xyz.Z = (a.Row1.X - a.Row0.Y) * num2;
        }
        else if (a.Row0.X > a.Row1.Y && a.Row0.X > a.Row2.Z) {
            // num7 is 4x; the other three components come from off-diagonal sums and differences
            // divided by it.
            float num7 = (float)System.Math.Sqrt(1.0 + a.Row0.X - a.Row1.Y - a.Row2.Z) * 2f;
            float num4 = 1f / num7;
            d.w = (a.Row2.Y - a.Row1.Z) * num4;
            d.xyz.X = 0.25f * num7;
            d.xyz.Y = (a.Row0.Y + a.Row1.X) * num4;
            d.xyz.Z = (a.Row0.Z + a.Row2.X) * num4;
        }
        else if (a.Row1.Y > a.Row2.Z) {
            // Same pattern as the x branch, with y solved from Row1.Y first.
            float num6 = (float)System.Math.Sqrt(1.0 + a.Row1.Y - a.Row0.X - a.Row2.Z) * 2f;
            float num3 = 1f / num6;
            d.w = (a.Row0.Z - a.Row2.X) * num3;
            d.xyz.X = (a.Row0.Y + a.Row1.X) * num3;
            d.xyz.Y = 0.25f * num6;
            d.xyz.Z = (a.Row1.Z + a.Row2.Y) * num3;
        }
        else {
            // Same pattern again, with z solved from Row2.Z when neither other diagonal entry is
            // the largest.
            float num5 = (float)System.Math.Sqrt(1.0 + a.Row2.Z - a.Row0.X - a.Row1.Y) * 2f;
            float num2 = 1f / num5;
            d.w = (a.Row1.X - a.Row0.Y) * num2;
            d.xyz.X = (a.Row0.Z + a.Row2.X) * num2;
            d.xyz.Y = (a.Row1.Z + a.Row2.Y) * num2;
            d.xyz.Z = 0.25f * num5;
        }
    }

    /// <summary>
    /// Blends from a at o = 0 toward d at o = 1. A zero a returns d, or Identity if d is zero too,
    /// and a zero d returns a.
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion d, float o) {
        if (a.LengthSquared() == 0.0) {
            return d.LengthSquared() == 0.0 ? Identity : d;
        }

        if (d.LengthSquared() == 0.0) {
            return a;
        }

        // Four-component dot product, which is the cosine of the half angle between the rotations
        // when both are unit length.
        float cosHalfAngle = (a.GetW() * d.GetW()) + Vector33.Dot(a.GetVectorPart(), d.GetVectorPart());

        // A dot at or beyond ±1 returns a unchanged, whatever o is.
        if (cosHalfAngle >= 1.0 || cosHalfAngle <= -1.0) {
            // this.w and value.W are practically the same, so return any  
            return a;
        }

        // q and −q give the same rotation, so negating d when the dot is negative makes the blend
        // follow the shorter arc.
        if (cosHalfAngle < 0.0) {
            d.SetVectorPart(-d.GetVectorPart());
            d.SetW(-d.GetW());
            cosHalfAngle = -cosHalfAngle;
        }

        float blendA, blendB;
        // Near 1, sin(halfAngle) approaches zero, so plain linear weights avoid dividing by it.
        if (cosHalfAngle < 0.99f) {
            // do proper slerp for big angles
            float halfAngle = (float)System.Math.Acos(cosHalfAngle);
            // The reciprocal is taken once and multiplied into both weights.
            float sinHalfAngle = 1.0f / (float)System.Math.Sin(halfAngle);
            // With a dot of 0 (half angle π/2) and o = 0.5, both weights are sin(π/4) ≈ 0.707.
            blendA = (float)System.Math.Sin(halfAngle * (1.0 - o)) * sinHalfAngle;
            blendB = (float)System.Math.Sin(halfAngle * o) * sinHalfAngle;
        }
        else {
            // do lerp if angle is really small.
            blendA = 1.0f - o;
            blendB = o;
        }

        // The weighted sum is generally not unit length, so it is normalized, and a zero sum falls
        // back to Identity.
        Quaternion result = new Quaternion((blendA * a.GetVectorPart()) + (blendB * d.GetVectorPart()), (float)(((double)blendA * (double)a.GetW()) + ((double)blendB * (double)d.GetW())));
        if (result.LengthSquared() > (double)0.0f) {
            return Normalize(result);
        }
        else {
            return Identity;
        }
    }

    /// <summary>
    /// a is a copy, so changing and returning it leaves the caller's value untouched.
    /// </summary>
    public static Quaternion operator +(Quaternion a, Quaternion d) {
        a.SetVectorPart(a.GetVectorPart() + d.GetVectorPart());
        a.SetW(a.GetW() + d.GetW());
        return a;
    }

    public static Quaternion operator -(Quaternion a, Quaternion d) {
        a.SetVectorPart(a.GetVectorPart() - d.GetVectorPart());
        a.SetW(a.GetW() - d.GetW());
        return a;
    }

    public static Quaternion operator *(Quaternion a, Quaternion d) {
        // a is both input and output here; the ref Multiply builds the full product before
        // assigning, so the result is a·d.
        Multiply(ref a, ref d, out a);
        return a;
    }

    public static Quaternion operator *(Quaternion a, float d) {
        Scale(ref a, d, out a);
        return a;
    }

    /// <summary>
    /// Same values as Scale with the arguments swapped.
    /// </summary>
    public static Quaternion operator *(float a, Quaternion d) => new Quaternion(d.GetX() * a, d.GetY() * a, d.GetZ() * a, d.GetW() * a);

    public static bool operator ==(Quaternion a, Quaternion d) => a.Equals(d);

    public static bool operator !=(Quaternion a, Quaternion d) => !a.Equals(d);

    /// <summary>
    /// The format string comes from the encoded string table, with the vector part as argument 0
    /// and w as argument 1.
    /// </summary>
    public override string ToString() => string.Format(EncodedStringTable.LookupString(-2032455173), this.GetVectorPart(), this.GetW());

    /// <summary>
    /// Goes through ==, which calls Equals(Quaternion), so both paths use the same exact
    /// comparison.
    /// </summary>
    public override bool Equals(object a) => a is Quaternion && this == (Quaternion)a;

    public override int GetHashCode() {
        Vector33 axisHash = this.GetVectorPart();
        // XOR of the vector part's hash and w's hash.
        return axisHash.GetHashCode() ^ this.GetW().GetHashCode();
    }

    public bool Equals(Quaternion a) => this.GetVectorPart() == a.GetVectorPart() && this.GetW() == a.GetW();
}
