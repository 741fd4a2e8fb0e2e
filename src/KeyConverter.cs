/*
 * Translates between Windows Forms key codes and FKey values by enum member name, with modifiers
 * handled as bit flags. ToFKey casts the int to Keys, renames two key names, parses the name as an
 * FKey and ORs in the modifier flags. ToKeys goes the other way: it maps the Control, Alt and
 * Shift flags, then parses the low 16 bits by name as a Keys value.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// omzetten tussen fkeys en .net keys
/// </summary>
public sealed class KeyConverter : Navigator
{
    #region Methods

    /// <summary>
    /// .net key to fkey
    /// </summary>
    /// <param name="keyCode">de .net keycode</param>
    /// <param name="withControl">control ingedrukt</param>
    /// <param name="withAlt">alt ingedrukt</param>
    /// <param name="withShift">shift ingedrukt</param>
    /// <param name="withMeta">meta ingedrukt</param>
    /// <returns>de fkey</returns>
    public FCore.fservices.KeyService.FKey ToFKey(int keyCode, bool withControl, bool withAlt, bool withShift, bool withMeta)
    {
        var keys = (Keys)keyCode;
        var stringVal = keys.ToString();
        // Renames two Keys names before parsing, so those keys still find an FKey member under a
        // different name.
        if (stringVal.Equals(EncodedStringTable.LookupString(-2032591813)))
        {
            stringVal = EncodedStringTable.LookupString(-2032591864);
        }
        if (stringVal.Equals(EncodedStringTable.LookupString(-2032591844)))
        {
            stringVal = EncodedStringTable.LookupString(-2032591849);
        }

        var key = FCore.fservices.KeyService.FKey.Unknown;
        // The parse result is not checked; the modifier flags below are ORed onto whatever value
        // parsing leaves in key.
        Enum.TryParse(stringVal, out key);

        if (withControl)
        {
            key |= FCore.fservices.KeyService.FKey.Control;
        }
        if (withAlt)
        {
            key |= FCore.fservices.KeyService.FKey.Alt;
        }
        if (withShift)
        {
            key |= FCore.fservices.KeyService.FKey.Shift;
        }
        if (withMeta)
        {
            key |= FCore.fservices.KeyService.FKey.Meta;
        }

        return key;
    }

    /// <summary>
    /// fkey to .net
    /// </summary>
    /// <param name="fkeyCode">de fkey</param>
    /// <returns>de .net keys</returns>
    public object ToKeys(FCore.fservices.KeyService.FKey fkeyCode)
    {
        // Meta has no branch here, so only Control, Alt and Shift are carried back to Keys.
        var sum = Keys.None;
        if ((fkeyCode & FCore.fservices.KeyService.FKey.Control) != 0)
        {
            sum |= Keys.Control;
        }
        if ((fkeyCode & FCore.fservices.KeyService.FKey.Alt) != 0)
        {
            sum |= Keys.Alt;
        }
        if ((fkeyCode & FCore.fservices.KeyService.FKey.Shift) != 0)
        {
            sum |= Keys.Shift;
        }
        // Keeps only the low 16 bits of fkeyCode, so the name passed to Enum.Parse is that of the
        // base key.
        var maskedFKeys = (FCore.fservices.KeyService.FKey)ushort.MaxValue & fkeyCode;

        // Enum.Parse throws if the masked FKey's name does not match a Keys member.
        var maskedKeys = (Keys)Enum.Parse(typeof(Keys), maskedFKeys.ToString());
        sum |= maskedKeys;

        return sum;
    }

    #endregion
}
