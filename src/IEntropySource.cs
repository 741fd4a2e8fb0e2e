/*
 * Writes output from a slice of an input buffer using a supplied RandomNumberGenerator, and
 * reports a block size and a counter.
 */
using System.Security.Cryptography;

internal interface IEntropySource
{
    int GetBlockSize();
    int Counter();
    /// <summary>
    /// Reads count bytes from input starting at inputOffset, writes into output starting at
    /// outputOffset, and returns an int.
    /// </summary>
    int Mix(byte[] input, int inputOffset, int count, byte[] output, int outputOffset, RandomNumberGenerator random);
}
