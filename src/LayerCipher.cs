/// <summary>
/// Scrambling of CTB layer data: the data XORed with the keystream of the file's key and the
/// layer index (KeystreamGenerator). The same call unscrambles.
/// </summary>
internal static class LayerCipher
{
    /// <summary>Returns the scrambled copy; the given array is left as it is.</summary>
    public static byte[] Encrypt(uint key, uint layerIndex, byte[] data)
    {
        return KeystreamGenerator.ApplyKeystream(key, layerIndex, (byte[])data.Clone());
    }
}
