using System.Globalization;

/// <summary>Random numbers, clamping, number formatting and a few small numeric helpers.</summary>
internal static class RandomUtils
{
    private static readonly Random random = new Random();
    private static readonly object gate = new object();

    /// <summary>A random integer from min (inclusive) to max (exclusive).</summary>
    public static int RandomInt(int min, int max)
    {
        lock (gate)
            return random.Next(min, max);
    }

    /// <summary>A random float from 0 (inclusive) to 1 (exclusive).</summary>
    public static float NextUnitFloat()
    {
        lock (gate)
            return (float)random.NextDouble();
    }

    /// <summary>A random offset from -range to +range.</summary>
    public static float RandomOffset(float range) => (NextUnitFloat() * 2f - 1f) * range;

    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

    /// <summary>The value as text with up to three decimals, invariant culture.</summary>
    public static string FormatFloat(float value) => value.ToString("0.###", CultureInfo.InvariantCulture);

    /// <summary>
    /// The value that occurs most often, values within tolerance counted as equal; the first such
    /// value wins ties. An empty list gives 0.
    /// </summary>
    public static float MostFrequentValue(List<float> values, float tolerance)
    {
        float best = 0f;
        int bestCount = 0;
        for (int i = 0; i < values.Count; i++)
        {
            int count = 0;
            for (int j = 0; j < values.Count; j++)
            {
                if (Math.Abs(values[i] - values[j]) <= tolerance)
                    count++;
            }
            if (count > bestCount)
            {
                bestCount = count;
                best = values[i];
            }
        }
        return best;
    }

    public static byte[] ConcatBytes(byte[] first, byte[] second)
    {
        var result = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, result, 0, first.Length);
        Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
        return result;
    }

    public static void Fill(int[] array, int value)
    {
        for (int i = 0; i < array.Length; i++)
            array[i] = value;
    }

    public static void Fill(float[][][] grid, float value)
    {
        foreach (float[][] plane in grid)
            foreach (float[] row in plane)
                for (int i = 0; i < row.Length; i++)
                    row[i] = value;
    }

    /// <summary>Signed area of the triangle a, b, c projected onto the direction d (ArrayUtil2's: every
    /// caller passes the face normal as d and reads the face area, e.g. for (n·a)·area/3 volumes).</summary>
    public static float TetrahedronVolume(Vector33 a, Vector33 b, Vector33 c, Vector33 d) => ArrayUtil2.TetrahedronVolume(a, b, c, d);
}
