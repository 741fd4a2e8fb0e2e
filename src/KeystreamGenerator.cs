/*
 * Encrypts or decrypts bytes by XORing each little-endian 32-bit word with successive values of an
 * additive sequence derived from seed and key. Running it twice with the same pair restores the
 * input. Data is padded to a multiple of 4, processed word by word, then trimmed back.
 */
using System;

internal sealed class KeystreamGenerator  // RANDOM GENERATOR.
{
    private UInt32 state;
    private UInt32 increment;
    public KeystreamGenerator(UInt32 seed, UInt32 key)
    {
        increment = seed * 763612588u + 3634902051u;
        state = (key * 504705229u + 3963439053u) * increment;
    }
    /// <summary>
    /// Returns the current state before adding increment, so the first value is the state set by
    /// the constructor.
    /// </summary>
    public UInt32 NextKey() { UInt32 x = state; state += increment; return x; }


    public static byte[] ApplyKeystream(UInt32 seed, UInt32 key, byte[] data)
    {
        int i;
        int j;
        int k;

        // First step : we prepare the content length to be a multiple of 4
        k = 4 - (data.Length % 4);
        if (k < 4)
            Array.Resize(ref data, data.Length + k);

        KeystreamGenerator trng = new KeystreamGenerator(seed, key);
        for (i = 0; i < data.Length / 4; i++)
        {
            var currentBlock = BitConverter.GetBytes(
                  ((UInt32)(data[i * 4 + 0]) |
                   (UInt32)(data[i * 4 + 1]) << 8 |
                   (UInt32)(data[i * 4 + 2]) << 16 |
                   (UInt32)(data[i * 4 + 3]) << 24) ^ trng.NextKey());

            for (j = 0; j < 4; j++)
                data[i * 4 + j] = currentBlock[j];
        }

        if (k < 4)
            Array.Resize(ref data, data.Length - k);

        return data;
    }
}
