/*
 * Represents a quaternion as a three-component vector part plus a scalar w. Instance methods
 * compute the norm, conjugate and normalise, and static helpers do the arithmetic, inversion and
 * conversion to and from axis-angle form and a 3x3 matrix. Most static operations come in pairs: a
 * by-value method that returns a new quaternion, and an ...Into variant that takes ref inputs and
 * writes an out result. Because the type is a struct, the copy methods and the operators work on
 * copies. Only in-place instance methods such as Normalize and Conjugate change the caller's
 * value.
 */
using System;

#nullable disable
public struct Quaternion : IEquatable<Quaternion>
{
  /// <summary>
  /// Imaginary part (x, y, z); the X, Y and Z accessors read and write its components directly.
  /// </summary>
  private Coordinate3D vector;
  /// <summary>
  /// Real, scalar part.
  /// </summary>
  private double w;

  public Quaternion(Coordinate3D vector, double w)
  {
    this.vector = vector;
    this.w = w;
  }

  public Quaternion(double x, double y, double z, double w)
    : this(new Coordinate3D(x, y, z), w)
  {
  }

  /// <summary>
  /// Zero vector with w = 1 is the multiplicative identity; it is also the fallback for a zero
  /// axis, two zero Slerp inputs or a zero-length Slerp result.
  /// </summary>
  public static readonly Quaternion Identity = new Quaternion(0.0, 0.0, 0.0, 1.0);

  public Coordinate3D GetVector() => this.GetVectorPart();

  public void SetVector(Coordinate3D value) => this.SetVectorPart(value);

  public Coordinate3D GetVectorPart() => this.vector;

  public void SetVectorPart(Coordinate3D value) => this.vector = value;

  public double GetX() => this.vector.X;

  public void SetX(double value) => this.vector.X = value;

  public double GetY() => this.vector.Y;

  public void SetY(double value) => this.vector.Y = value;

  public double GetZ() => this.vector.Z;

  public void SetZ(double value) => this.vector.Z = value;

  public double GetW() => this.w;

  public void SetW(double value) => this.w = value;

  public void ToAxisAngle(out Coordinate3D axis, out double angle)
  {
    AxisAngle axisAngle = this.ToAxisAngle();
    axis = axisAngle.GetAxis();
    angle = axisAngle.Angle;
  }

  /// <summary>
  /// Reads w as cos(angle/2) and the vector as axis·sin(angle/2). Example: for (0, 0, 0.7071,
  /// 0.7071), angle = 2·acos(0.7071) = π/2 and the sine term is sqrt(1 − 0.5) = 0.7071, so the axis
  /// is (0, 0, 1).
  /// </summary>
  public AxisAngle ToAxisAngle()
  {
    Quaternion quaternion = this;
    // Math.Acos returns NaN outside [-1, 1], so the local copy is normalised only when w would
    // leave that range; the instance itself is not changed.
    if (Math.Abs(quaternion.GetW()) > 1.0)
      quaternion.Normalize();
    AxisAngle axisAngle = default;
    axisAngle.Angle = 2.0 * Math.Acos(quaternion.GetW());
    float num = (float) Math.Sqrt(1.0 - quaternion.GetW() * quaternion.GetW());
    // Near the identity the sine term approaches zero, so below about 1e-4 a zero axis is reported
    // instead of dividing by it.
    axisAngle.SetAxis(num <= 9.99999974737875E-05 ? Coordinate3D.Zero : quaternion.GetVectorPart() / num);
    return axisAngle;
  }

  public double Norm() => Math.Sqrt(this.GetW() * this.GetW() + this.GetVectorPart().LengthSquared());

  public double NormSquared() => this.GetW() * this.GetW() + this.GetVectorPart().LengthSquared();

  public Quaternion NormalizedCopy()
  {
    Quaternion quaternion = this;
    quaternion.Normalize();
    return quaternion;
  }

  /// <summary>
  /// Negates only the vector part in place; for a unit quaternion this equals the inverse that
  /// InverseInto computes in general. NegateVector does the same thing.
  /// </summary>
  public void Conjugate() => this.SetVectorPart(-this.GetVectorPart());

  public Quaternion ConjugatedCopy()
  {
    Quaternion quaternion = this;
    quaternion.Conjugate();
    return quaternion;
  }

  /// <summary>
  /// Scales all four components by 1/Norm in place. A zero quaternion is not guarded here: 1/0
  /// gives infinity and every component becomes NaN. NormalizedInto behaves the same way.
  /// </summary>
  public void Normalize()
  {
    double num = 1.0 / this.Norm();
    this.SetVectorPart(this.GetVectorPart() * num);
    this.SetW(this.GetW() * num);
  }

  public void NegateVector() => this.SetVectorPart(-this.GetVectorPart());

  public static Quaternion Add(Quaternion left, Quaternion right) => new Quaternion(left.GetVectorPart() + right.GetVectorPart(), left.GetW() + right.GetW());

  public static void AddInto(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(left.GetVectorPart() + right.GetVectorPart(), left.GetW() + right.GetW());

  public static Quaternion Subtract(Quaternion left, Quaternion right) => new Quaternion(left.GetVectorPart() - right.GetVectorPart(), left.GetW() - right.GetW());

  public static void SubtractInto(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(left.GetVectorPart() - right.GetVectorPart(), left.GetW() - right.GetW());

  /// <summary>
  /// Hamilton product: vector = wR·vL + wL·vR + vL×vR, scalar = wL·wR − vL·vR. The cross term makes
  /// it non-commutative, so argument order matters. MultiplyInto, ProductInto and operator * use
  /// the same formula.
  /// </summary>
  public static Quaternion Multiply(Quaternion left, Quaternion right) => new Quaternion(right.GetW() * left.GetVectorPart() + left.GetW() * right.GetVectorPart() + Coordinate3D.Cross(left.GetVectorPart(), right.GetVectorPart()), left.GetW() * right.GetW() - Coordinate3D.Dot(left.GetVectorPart(), right.GetVectorPart()));

  public static void MultiplyInto(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(right.GetW() * left.GetVectorPart() + left.GetW() * right.GetVectorPart() + Coordinate3D.Cross(left.GetVectorPart(), right.GetVectorPart()), left.GetW() * right.GetW() - Coordinate3D.Dot(left.GetVectorPart(), right.GetVectorPart()));

  public static Quaternion Product(Quaternion left, Quaternion right)
  {
    Quaternion result;
    Quaternion.ProductInto(ref left, ref right, out result);
    return result;
  }

  public static void ProductInto(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(right.GetW() * left.GetVectorPart() + left.GetW() * right.GetVectorPart() + Coordinate3D.Cross(left.GetVectorPart(), right.GetVectorPart()), left.GetW() * right.GetW() - Coordinate3D.Dot(left.GetVectorPart(), right.GetVectorPart()));

  public static void ScaleInto(ref Quaternion quaternion, double scale, out Quaternion result) => result = new Quaternion(quaternion.GetX() * scale, quaternion.GetY() * scale, quaternion.GetZ() * scale, quaternion.GetW() * scale);

  public static Quaternion Scale(Quaternion quaternion, double scale) => new Quaternion(quaternion.GetX() * scale, quaternion.GetY() * scale, quaternion.GetZ() * scale, quaternion.GetW() * scale);

  public static Quaternion Negate(Quaternion quaternion) => new Quaternion(-quaternion.GetVectorPart(), -quaternion.GetW());

  public static void NegateInto(ref Quaternion quaternion, out Quaternion result) => result = new Quaternion(-quaternion.GetVectorPart(), -quaternion.GetW());

  public static Quaternion Inverse(Quaternion quaternion)
  {
    Quaternion result;
    Quaternion.InverseInto(ref quaternion, out result);
    return result;
  }

  /// <summary>
  /// The inverse is the conjugate divided by the squared norm. Example: (0, 0, 0, 2) has norm² 4,
  /// so the result is (0, 0, 0, 0.5).
  /// </summary>
  public static void InverseInto(ref Quaternion quaternion, out Quaternion result)
  {
    double num1 = quaternion.NormSquared();
    // A zero quaternion has no inverse, so it is returned unchanged rather than dividing by zero.
    if (num1 != 0.0)
    {
      double num2 = 1.0 / num1;
      result = new Quaternion(quaternion.GetVectorPart() * -num2, quaternion.GetW() * num2);
    }
    else
      result = quaternion;
  }

  public static Quaternion Normalized(Quaternion quaternion)
  {
    Quaternion result;
    Quaternion.NormalizedInto(ref quaternion, out result);
    return result;
  }

  public static void NormalizedInto(ref Quaternion quaternion, out Quaternion result)
  {
    double num = 1.0 / quaternion.Norm();
    result = new Quaternion(quaternion.GetVectorPart() * num, quaternion.GetW() * num);
  }

  /// <summary>
  /// Builds (axis·sin(angle/2), cos(angle/2)) from an angle in radians, then normalises the result.
  /// Example: axis (0, 0, 1) with angle π gives about (0, 0, 1, 0).
  /// </summary>
  public static Quaternion FromAxisAngle(Coordinate3D axis, double angle)
  {
    // A zero-length axis cannot be normalised, so Identity (no rotation) is returned.
    if (axis.LengthSquared() == 0.0)
      return Quaternion.Identity;
    Quaternion result = Quaternion.Identity;
    double num = angle * 0.5;
    axis.Normalize();
    result.SetVectorPart(axis * Math.Sin(num));
    result.SetW(Math.Cos(num));
    return Quaternion.Normalized(result);
  }

  public static Quaternion FromMatrix(Matrix3 matrix)
  {
    Quaternion result;
    Quaternion.FromMatrixInto(ref matrix, out result);
    return result;
  }

  /// <summary>
  /// Chooses one of four formulas according to which component dominates, which keeps the square
  /// root and the divisor away from zero.
  /// </summary>
  public static void FromMatrixInto(ref Matrix3 matrix, out Quaternion result)
  {
    double m00 = matrix.Row0.X;
    double m11 = matrix.Row1.Y;
    double m22 = matrix.Row2.Z;
    double num1 = matrix.Trace();
    // A positive trace means w dominates, and num2 = 4w. Example: the identity matrix has trace 3,
    // so num2 = sqrt(4)·2 = 4 and w = 1. The off-diagonal differences are all zero, so the vector
    // is zero.
    if (num1 > 0.0)
    {
      double num2 = Math.Sqrt(num1 + 1.0) * 2.0;
      double num3 = 1.0 / num2;
      result.w = num2 * 0.25;
      result.vector.X = (matrix.Row2.Y - matrix.Row1.Z) * num3;
      result.vector.Y = (matrix.Row0.Z - matrix.Row2.X) * num3;
      result.vector.Z = (matrix.Row1.X - matrix.Row0.Y) * num3;
    }
    else if (m00 > m11 && m00 > m22)
    {
      // For a rotation matrix, 1 + m00 − m11 − m22 equals 4x², so num4 = 4x. The other components
      // come from off-diagonal sums and differences divided by num4.
      double num4 = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
      double num5 = 1.0 / num4;
      result.w = (matrix.Row2.Y - matrix.Row1.Z) * num5;
      result.vector.X = num4 * 0.25;
      result.vector.Y = (matrix.Row0.Y + matrix.Row1.X) * num5;
      result.vector.Z = (matrix.Row0.Z + matrix.Row2.X) * num5;
    }
    else if (m11 > m22)
    {
      double num6 = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
      double num7 = 1.0 / num6;
      result.w = (matrix.Row0.Z - matrix.Row2.X) * num7;
      result.vector.X = (matrix.Row0.Y + matrix.Row1.X) * num7;
      result.vector.Y = num6 * 0.25;
      result.vector.Z = (matrix.Row1.Z + matrix.Row2.Y) * num7;
    }
    else
    {
      double num8 = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
      double num9 = 1.0 / num8;
      result.w = (matrix.Row1.X - matrix.Row0.Y) * num9;
      result.vector.X = (matrix.Row0.Z + matrix.Row2.X) * num9;
      result.vector.Y = (matrix.Row1.Z + matrix.Row2.Y) * num9;
      result.vector.Z = num8 * 0.25;
    }
  }

  /// <summary>
  /// Spherical interpolation between two quaternions. Zero-norm inputs return early: two zero
  /// inputs give Identity, and one zero input gives the other. Example: with a dot product of 0 and
  /// blend 0.5, the angle is π/2 and both weights are sin(π/4) ≈ 0.7071, so the result is the
  /// normalised sum.
  /// </summary>
  public static Quaternion Slerp(Quaternion from, Quaternion to, double blend)
  {
    if (from.NormSquared() == 0.0)
    {
      if (to.NormSquared() == 0.0)
        return Quaternion.Identity;
      return to;
    }
    if (to.NormSquared() == 0.0)
      return from;
    double num1 = from.GetW() * to.GetW() + Coordinate3D.Dot(from.GetVectorPart(), to.GetVectorPart());
    // At a dot product of ±1 or beyond, sin(angle) would be zero, so from is returned without
    // interpolation.
    if (num1 >= 1.0 || num1 <= -1.0)
      return from;
    // q and −q describe the same rotation; flipping to makes the dot product positive, so the
    // blend takes the shorter arc.
    if (num1 < 0.0)
    {
      to.SetVectorPart(-to.GetVectorPart());
      to.SetW(-to.GetW());
      num1 = -num1;
    }
    double num2;
    double num3;
    // Above roughly 0.99 the angle is tiny and 1/sin(angle) grows very large, so linear weights
    // are used instead. The normalisation below restores unit length.
    if (num1 < 0.990000009536743)
    {
      double num4 = Math.Acos(num1);
      double num5 = 1.0 / Math.Sin(num4);
      num2 = Math.Sin(num4 * (1.0 - blend)) * num5;
      num3 = Math.Sin(num4 * blend) * num5;
    }
    else
    {
      num2 = 1.0 - blend;
      num3 = blend;
    }
    Quaternion result = new Quaternion(num2 * from.GetVectorPart() + num3 * to.GetVectorPart(), num2 * from.GetW() + num3 * to.GetW());
    // A zero-length blend cannot be normalised, so Identity is returned.
    if (result.NormSquared() > 0.0)
      return Quaternion.Normalized(result);
    return Quaternion.Identity;
  }

  /// <summary>
  /// left is a by-value copy, so changing and returning it leaves the caller's operand unchanged.
  /// </summary>
  public static Quaternion operator +(Quaternion left, Quaternion right)
  {
    left.SetVectorPart(left.GetVectorPart() + right.GetVectorPart());
    left.SetW(left.GetW() + right.GetW());
    return left;
  }

  public static Quaternion operator -(Quaternion left, Quaternion right)
  {
    left.SetVectorPart(left.GetVectorPart() - right.GetVectorPart());
    left.SetW(left.GetW() - right.GetW());
    return left;
  }

  /// <summary>
  /// The out target is the local copy left. ProductInto builds the whole new quaternion before
  /// assigning it, so reading left during the calculation is unaffected.
  /// </summary>
  public static Quaternion operator *(Quaternion left, Quaternion right)
  {
    Quaternion.ProductInto(ref left, ref right, out left);
    return left;
  }

  public static Quaternion operator *(Quaternion quaternion, double scale)
  {
    Quaternion.ScaleInto(ref quaternion, scale, out quaternion);
    return quaternion;
  }

  public static Quaternion operator *(double scale, Quaternion quaternion) => new Quaternion(quaternion.GetX() * scale, quaternion.GetY() * scale, quaternion.GetZ() * scale, quaternion.GetW() * scale);

  /// <summary>
  /// Compares components exactly with no tolerance, so values that differ only by rounding are
  /// unequal.
  /// </summary>
  public static bool operator ==(Quaternion left, Quaternion right) => left.Equals(right);

  public static bool operator !=(Quaternion left, Quaternion right) => !left.Equals(right);

  public override string ToString()
  {
    return string.Format(ResourceStrings.GetString(1582454822), this.GetVectorPart(), this.GetW());
  }

  /// <summary>
  /// Unboxes and defers to the typed Equals through ==.
  /// </summary>
  public override bool Equals(object other) => other is Quaternion && this == (Quaternion) other;

  /// <summary>
  /// Combines the vector-part hash and the w hash with XOR.
  /// </summary>
  public override int GetHashCode()
  {
    double num = this.GetW();
    return this.GetVectorPart().GetHashCode() ^ num.GetHashCode();
  }

  public bool Equals(Quaternion other)
  {
    if (!(this.GetVectorPart() == other.GetVectorPart()))
      return false;
    return this.GetW() == other.GetW();
  }
}
