/*
 * Source that reports its block count and total size, and returns blocks through ReadBlock.
 */
#nullable enable

internal interface IBlockSource
{
    int GetBlockCount();
    byte[] ReadBlock();
    long GetTotalSize();
}
