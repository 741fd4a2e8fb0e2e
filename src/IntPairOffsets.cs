/// <summary>
/// Groups a boolean flag, two integers and two native-sized integer offsets.
/// </summary>
public struct IntPairOffsets
{
  public bool IsSet;
  public int FirstInt;
  public int SecondInt;
  public nint FirstOffset;
  public nint SecondOffset;
}
