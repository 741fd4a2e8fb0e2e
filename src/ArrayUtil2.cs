/*
 * Static helpers sharing one Random instance, Rng, for random directions, floats, ints, capital
 * letters and list rotations. They also compare, diff and concatenate byte and uint arrays, and
 * convert point lists between float and double precision. Others fill or copy flat and jagged
 * arrays, compute a signed triangle area projected onto an axis, and format or wrap strings.
 * RandomLetters and RandomRotate draw through RandomInt, while the float and direction helpers
 * read Rng directly, so reseeding or replacing Rng changes every random result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Text;


internal sealed class ArrayUtil2
{
    /// <summary>
    /// Exchanges the elements at j and i in place; equal indices leave the list unchanged.
    /// </summary>
    public static void Swap<T>(IList<T> surahFiles, int j, int i)
    {
        T temp = surahFiles[j];
        surahFiles[j] = surahFiles[i];
        surahFiles[i] = temp;
    }

    /// <summary>
    /// Shared by every random helper here, so one seed reproduces the whole sequence of calls.
    /// </summary>
    public static Random Rng = new Random();

    /// <summary>
    /// Each component comes from NextDouble in [0, 1), so the normalized result always points into
    /// the octant where X, Y and Z are non-negative.
    /// </summary>
    public static Vector3 RandomDirection()
    {

        float fa = (float)Rng.NextDouble();
        float fb = (float)Rng.NextDouble();
        float fc = (float)Rng.NextDouble();

        Vector3 v3f = new Vector3(fa, fb, fc);

        return v3f.Normalized();
    }


    /// <summary>
    /// Keeps drawing until the normalized draw is not equal to v3f, so the loop ends on the first
    /// draw that differs.
    /// </summary>
    public static Vector3 RandomDirectionDifferentFrom(Vector3 v3f)
    {

        Vector3 otherv3f = RandomDirection();

        Vector3 normalv3f = otherv3f.Normalized();

        while (normalv3f == v3f)
        {
            otherv3f = RandomDirection();

            normalv3f = otherv3f.Normalized();
        }

        return normalv3f;
    }


    public static float RandomFloat()
    {
        return ((float)Rng.NextDouble());
    }

    /// <summary>
    /// Centres the draw on zero, giving a value in [-range/2, range/2); for range 4 and a draw of
    /// 0.25 this gives 1 - 2 = -1.
    /// </summary>
    public static float RandomFloatScaled(float range)
    {
        float frand = (float)Rng.NextDouble();

        float frandv1 = frand * range;
        float frandv2 = (float)0.5 * range;

        float trand = frandv1 - frandv2;

        return trand;
    }

    /// <summary>
    /// RandomInt(0, 26) yields 0..25, and adding 0x41 maps that onto 'A'..'Z'; a length of zero or
    /// less returns an empty string.
    /// </summary>
    public static string RandomLetters(int length)
    {
        string StrValue = string.Empty;
        int i = 0;

        while (i < length)
        {
            char TempChar = Convert.ToChar(RandomInt(0, 26) + 0x41);
            StrValue += TempChar;
            i++;
        }
        return StrValue;
    }

    /// <summary>
    /// Copies the list as a cyclic rotation starting at a random index; for [a, b, c] with start 1
    /// the result is [b, c, a]. An empty list gives an empty list.
    /// </summary>
    static public List<T> RandomRotate<T>(List<T> aList)
    {
        int i = RandomInt(0, aList.Count);

        List<T> aOut = new List<T>(aList.Count);

        for (int k = 0; k < aList.Count; k++)
        {
            // Wraps the read index back to the front once it passes the last element.
            if (i == aList.Count)
            {
                i = 0;
            }

            aOut.Add(aList[i]);
            i++;
        }

        return aOut;
    }
    /// <summary>
    /// b is the upper bound and c the lower; the upper test runs first, so ClampInt(12, 10, 0) is
    /// 10 and ClampInt(-3, 10, 0) is 0.
    /// </summary>
    public static int ClampInt(int a, int b, int c)
    {
        if (a > b)
        {
            return b;
        }
        if (a < c)
        {
            return c;
        }

        return a;
    }

    /// <summary>
    /// The upper bound b is exclusive, and Random.Next throws ArgumentOutOfRangeException when a
    /// exceeds b.
    /// </summary>
    public static int RandomInt(int a, int b)
    {
        int aNewValue = Rng.Next(a, b);

        return aNewValue;
    }

    /// <summary>
    /// Returns a new array holding aPath followed by tagETag; neither input is modified.
    /// </summary>
    public static byte[] ConcatBytes(byte[] aPath, byte[] tagETag)
    {
        byte[] o_ETag = new byte[aPath.Length + tagETag.Length];

        Array.Copy(aPath, 0, o_ETag, 0, aPath.Length);
        Array.Copy(tagETag, 0, o_ETag, aPath.Length, tagETag.Length);

        return o_ETag;
    }

    /// <summary>
    /// Two empty arrays compare equal; the loop stops at the first mismatch.
    /// </summary>
    static public bool BytesEqual(byte[] a, byte[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }

        return true;
    }

    static public bool UIntArraysEqual(uint[] a, uint[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Arrays of different lengths also return an empty list, so an empty result alone does not
    /// show that the arrays are equal.
    /// </summary>
    static public List<int> DifferingIndices(byte[] a, byte[] b)
    {
        List<int> out_a = new List<int>();

        if (a.Length != b.Length)
        {
            return out_a;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                out_a.Add(i);
            }
        }

        return out_a;
    }

    /// <summary>
    /// True when each position is zero in both arrays or non-zero in both; [0, 5] and [0, 9] match,
    /// while [0, 5] and [1, 5] do not.
    /// </summary>
    static public bool ZeroPatternMatches(byte[] a, byte[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != 0 && b[i] == 0)
            {
                return false;
            }

            if (a[i] == 0 && b[i] != 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sums p1×p2, p2×p3 and p3×p1, which is twice the triangle's area vector, then takes half its
    /// dot product with up. For p1=(0,0,0), p2=(1,0,0), p3=(0,1,0) and up=(0,0,1) the sum is
    /// (0,0,1), giving 0.5. Swapping p2 and p3 gives -0.5, so the sign follows the winding around
    /// up.
    /// </summary>
    public static float TetrahedronVolume(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 up)
    {
        float[,] CrossMatrix = new float[3, 3];
        float[] FResult = new float[3];
        CrossMatrix[0, 0] = p1.Y * p2.Z - p1.Z * p2.Y;
        CrossMatrix[0, 1] = p1.Z * p2.X - p1.X * p2.Z;
        CrossMatrix[0, 2] = p1.X * p2.Y - p1.Y * p2.X;
        CrossMatrix[1, 0] = p2.Y * p3.Z - p2.Z * p3.Y;
        CrossMatrix[1, 1] = p2.Z * p3.X - p2.X * p3.Z;
        CrossMatrix[1, 2] = p2.X * p3.Y - p2.Y * p3.X;
        CrossMatrix[2, 0] = p3.Y * p1.Z - p3.Z * p1.Y;
        CrossMatrix[2, 1] = p3.Z * p1.X - p3.X * p1.Z;
        CrossMatrix[2, 2] = p3.X * p1.Y - p3.Y * p1.X;

        FResult[0] = CrossMatrix[0, 0] + CrossMatrix[1, 0] + CrossMatrix[2, 0];
        FResult[1] = CrossMatrix[0, 1] + CrossMatrix[1, 1] + CrossMatrix[2, 1];
        FResult[2] = CrossMatrix[0, 2] + CrossMatrix[1, 2] + CrossMatrix[2, 2];


        // Normalizing up first lets only its direction, not its length, affect the result.
        up.Normalize();

        float farea = 0.5f * (up.X * FResult[0] + up.Y * FResult[1] + up.Z * FResult[2]);
        return farea;
    }


    //Debug
    static public void LogFaces(Triangle2[] faces)
    {
        // Writes one log line per face, holding its three vertex indices joined by resource
        // strings.
        foreach (var face in faces)
        {
            string str = ResourceStrings.GetString(1582504064) + face.VertexIndices[0].ToString() + ResourceStrings.GetString(1582504114) + face.VertexIndices[1].ToString() + ResourceStrings.GetString(1582504114) + face.VertexIndices[2].ToString();
            DebugDrawing.LogDebugMessage(str);
        }
    }

    static public List<Vector2> ToSinglePrecision2D(List<Point2D> ar)
    {
        // Narrowing to float can round coordinates that float cannot hold exactly.
        return new List<Vector2>(ar.Select((point) => new Vector2((float)point.X, (float)point.Y)));
    }

    static public List<Point2D> ToDoublePrecision2D(List<Vector2> ar)
    {
        return new List<Point2D>(ar.Select((vector) => new Point2D(vector.X, (double)vector.Y)));
    }

    /// <summary>
    /// This overload converts 3D coordinates under the same name as the 2D one.
    /// </summary>
    static public List<Vector3> ToSinglePrecision2D(List<Coordinate3D> ar)
    {
        return new List<Vector3>(ar.Select((point) => new Vector3((float)point.X, (float)point.Y, (float)point.Z)));
    }

    /// <summary>
    /// Widening float to double is exact, so this round trip reproduces the float values.
    /// </summary>
    static public List<Coordinate3D> ToDoublePrecision2D(List<Vector3> ar)
    {
        return new List<Coordinate3D>(ar.Select((vector) => new Coordinate3D(vector.X, vector.Y, (double)vector.Z)));
    }

    public static void FillShortArray(short[] src, short value)
    {
        for (int i = 0; i < src.Length; i++)
        {
            src[i] = value;
        }
    }

    public static void FillIntArray(int[] src, int value)
    {
        for (int i = 0; i < src.Length; i++)
        {
            src[i] = value;
        }
    }

    /// <summary>
    /// Uses each row's own length, so ragged jagged arrays are filled completely.
    /// </summary>
    public static void FillFloatJagged(float[][] src, float value)
    {
        for (int z = 0; z < src.Length; z++)
        {
            for (int x = 0; x < src[z].Length; x++)
            {
                src[z][x] = value;
            }
        }
    }

    public static void FillFloatJagged3(float[][][] src, float value)
    {
        for (int z = 0; z < src.Length; z++)
        {
            for (int x = 0; x < src[z].Length; x++)
            {
                for (int xy = 0; xy < src[z][x].Length; xy++)
                {
                    src[z][x][xy] = value;
                }
            }
        }
    }

    public static void FillShortJagged(short[][] src, short value)
    {
        for (int z = 0; z < src.Length; z++)
        {
            for (int x = 0; x < src[z].Length; x++)
            {
                src[z][x] = value;
            }
        }
    }

    public static void FillShortJagged3(short[][][] src, short value)
    {
        for (int z = 0; z < src.Length; z++)
        {
            for (int x = 0; x < src[z].Length; x++)
            {
                for (int xy = 0; xy < src[z][x].Length; xy++)
                {
                    src[z][x][xy] = value;
                }
            }
        }
    }

    /// <summary>
    /// Iterates over src's shape, so dest must have at least as many rows and as long a row for
    /// every index, or indexing throws.
    /// </summary>
    public static void CopyJagged(float[][] src, float[][] dest)
    {
        for (int z = 0; z < src.Length; z++)
        {
            for (int x = 0; x < src[z].Length; x++)
            {
                dest[z][x] = src[z][x];
            }
        }
    }

    public static string FormatFloat(float f)
    {
        return f.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582504287);
    }

    public static string WrapWords(string str, int n)
    {
        // Splits on a separator from the resource table, dropping empty pieces created by repeated
        // separators.
        string[] ar = str.Split(new string[] { ResourceStrings.GetString(1582503020) }, StringSplitOptions.RemoveEmptyEntries);
        StringBuilder sbu = new StringBuilder();

        for (int i = 0; i < ar.Length; i++)
        {
            sbu.Append(ar[i]);
            sbu.Append(' ');

            // Breaks after the word at every index that is a positive multiple of n. With n = 3,
            // the first line holds four words (indices 0 to 3) and later lines hold three. n must
            // be non-zero once there are two or more words, since i % n divides by it.
            if (i > 0 && (i % n == 0))
            {
                sbu.Append(Environment.NewLine);
            }
        }

        return sbu.ToString();
    }

    /// <summary>
    /// Ignores both arguments and accepts every input.
    /// </summary>
    public static bool AcceptAll(string str, int n)
    {
        return true;
    }
}
