using System;

/// <summary>
/// MathUtil under the names its callers use: ClampValue clamps, pah/pai are the smallest/largest of
/// three, the angle factors convert degrees and radians.
/// </summary>
internal static partial class MathUtil
{
    public static int ClampValue(int value, int min, int max) => Clamp(value, min, max);

    public static float ClampValue(float value, float min, float max) => Clamp(value, min, max);

    /// <summary>Degrees to radians (multiply an angle in degrees).</summary>
    public static float DegToRad => DegreesToRadians;

    public static float DegToRadFactor => DegreesToRadians;

    public static float Deg2Rad => DegreesToRadians;

    /// <summary>Radians to degrees (multiply an angle in radians).</summary>
    public static float RadToDeg => RadiansToDegrees;

    public static float Rad2Deg => RadiansToDegrees;
}

/// <summary>More MathUtil names its callers use (angles in degrees unless the name says otherwise).</summary>
internal static partial class MathUtil
{
    /// <summary>The point at the radius in the direction (longitude around z, latitude measured from the +z pole), both in radians.</summary>
    public static Vector3 SphericalToCartesian(double radius, double longitude, double latitude)
    {
        double sinLat = Math.Sin(latitude);
        return new Vector3(radius * sinLat * Math.Cos(longitude), radius * sinLat * Math.Sin(longitude), radius * Math.Cos(latitude));
    }

    public static Vector3 pad(double radius, double longitude, double latitude) => SphericalToCartesian(radius, longitude, latitude);

    public static float Cross(Vector2 a, Vector2 b) => Cross2D(a, b);

    public static int Percentage(int current, int total) => ToPercent(current, total);

    public static int Percent(int current, int total) => ToPercent(current, total);

    public static int ToPercentage(int current, int total) => ToPercent(current, total);

    public static int GetPercentage(long current, long total) => ToPercent(current, total);

    public static bool IsNearZero(double value) => IsZero(value);

    public static bool NearlyEqual(double a, double b) => ApproximatelyEqual(a, b);

    public static bool IsBetweenZeroAndOne(double value) => IsUnitInterval(value);

    public static bool AreClose(Point2D a, Point2D b) => ApproximatelyEqual(a, b);

    /// <summary>Arc cosine in radians, the argument clamped to [-1, 1].</summary>
    public static float Acos(float value) => ArcCosineClamped(value);

    public static float Sqrt(float value) => SquareRoot(value);

    /// <summary>The angle brought into [0, 360).</summary>
    public static float NormalizeAngle(float degrees)
    {
        degrees %= 360f;
        return degrees < 0f ? degrees + 360f : degrees;
    }

    /// <summary>True when the three values are all positive or all negative (zero counts with neither).</summary>
    public static bool SameSign(double a, double b, double c) => (a > 0 && b > 0 && c > 0) || (a < 0 && b < 0 && c < 0);

    /// <summary>The signed angle in radians turning a onto b (counter-clockwise positive).</summary>
    public static float SignedAngle(Vector2 a, Vector2 b) => (float)Math.Atan2(Cross2D(a, b), a.X * b.X + a.Y * b.Y);

    public static float TanDegrees(float degrees) => (float)Math.Tan(degrees * DegreesToRadians);

    /// <summary>True when a and b differ by less than the tolerance.</summary>
    public static bool WithinTolerance(float a, float b, float tolerance) => Math.Abs(a - b) < tolerance;

    public static float CosDeg(float degrees) => CosDegrees(degrees);

    public static float SinDegrees(float degrees) => (float)Math.Sin(degrees * DegreesToRadians);

    public const float Pi = (float)Math.PI;
}
