/*
 * Turns fixed-size input blocks into output blocks, with a RandomNumberGenerator passed to each
 * call.
 */
#nullable enable
using System.Security.Cryptography;

internal interface IBlockTransform
{
    int GetInputBlockSize();
    int GetOutputBlockSize();
    int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, RandomNumberGenerator random);
}
