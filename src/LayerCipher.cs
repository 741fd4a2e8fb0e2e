/// <summary>Encrypts (and, being an XOR keystream, decrypts) one layer's data of an encrypted CTB file.</summary>
internal static class LayerCipher
{
    public static byte[] Encrypt(uint key, uint layerIndex, byte[] data) => KeystreamGenerator.ApplyKeystream(key, layerIndex, data);

    public static byte[] Decrypt(uint key, uint layerIndex, byte[] data) => KeystreamGenerator.ApplyKeystream(key, layerIndex, data);
}
