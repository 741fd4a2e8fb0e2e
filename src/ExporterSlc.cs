/*
 * Defines a plain settings value record, an XOR checksum helper, and a canvas preset that draws
 * the number 17 in the accent fill color. The three types do not call one another. The checksum
 * helper accepts raw bytes, or hex text that it converts to bytes first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Holds a value with its default, range, alarm limits, step and display text. The setters do not
/// check that min, max, alarm and current values are in order.
/// </summary>
internal sealed class CenterCountValue
{
  private string typeName;
  private int currentValue;
  private int defaultValue;
  private int maxValue;
  private int minValue;
  private int maxAlarmValue;
  private int minAlarmValue;
  private int stepValue;
  private string toolTip;
  private string showName;
  private string unit;
  private bool isVisible;
  private bool isEnabled;

  public string TypeName
  {
    get => this.typeName;
    set => this.typeName = value;
  }

  public int currentvalue
  {
    get => this.currentValue;
    set => this.currentValue = value;
  }

  public int defaultvalue
  {
    get => this.defaultValue;
    set => this.defaultValue = value;
  }

  public int maxvalue
  {
    get => this.maxValue;
    set => this.maxValue = value;
  }

  public int minvalue
  {
    get => this.minValue;
    set => this.minValue = value;
  }

  public int maxalarmvalue
  {
    get => this.maxAlarmValue;
    set => this.maxAlarmValue = value;
  }

  public int minalarmvalue
  {
    get => this.minAlarmValue;
    set => this.minAlarmValue = value;
  }

  public int stepvalue
  {
    get => this.stepValue;
    set => this.stepValue = value;
  }

  public string tooltip
  {
    get => this.toolTip;
    set => this.toolTip = value;
  }

  public string showname
  {
    get => this.showName;
    set => this.showName = value;
  }

  public string Unit
  {
    get => this.unit;
    set => this.unit = value;
  }

  public bool visible
  {
    get => this.isVisible;
    set => this.isVisible = value;
  }

  public bool enable
  {
    get => this.isEnabled;
    set => this.isEnabled = value;
  }
}

internal sealed class ChecksumHelper
{
  /// <summary>
  /// XORs every byte together, so byte order has no effect and an empty array gives 0. For example,
  /// 0x12 ^ 0x34 = 0x26.
  /// </summary>
  public static byte Checksum(byte[] data)
  {
    byte num = 0;
    foreach (byte value in data)
      num ^= value;
    return num;
  }

  public static byte Checksum(string hex) => ChecksumHelper.Checksum(ChecksumHelper.HexToBytes(hex));

  public static byte[] HexToBytes(string hex)
  {
    // Each byte needs two hex digits, so text with an odd length cannot be split into bytes.
    if (hex.Length % 2 == 1)
      throw new Exception(ResourceStrings.GetString(1582508778));
    byte[] numArray = new byte[hex.Length >> 1];
    // The character at index<<1 gives the high nibble and the next character gives the low nibble.
    // For example, "A5" gives (10<<4)+5 = 165.
    for (int index = 0; index < hex.Length >> 1; ++index)
      numArray[index] = (byte) ((ChecksumHelper.HexDigitValue(hex[index << 1]) << 4) + ChecksumHelper.HexDigitValue(hex[(index << 1) + 1]));
    return numArray;
  }

  public static int HexDigitValue(char digit)
  {
    int num = (int) digit;
    // Digits below 58 ('0'-'9') subtract 48. Codes below 97 subtract 55, so 'A' (65) gives 10.
    // Higher codes subtract 87, so 'a' (97) gives 10.
    return num - (num < 58 ? 48 : (num < 97 ? 55 : 87));
  }
}


internal sealed class DefaultPreset : CanvasBase
{
  protected override void Draw() => this.DrawNumber(17, ThemeConfig.GetAccentFillColor());
}
