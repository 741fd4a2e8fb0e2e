/*
 * Converts an integer key code and modifier flags into a KeyService.FKey flag value, and converts
 * an FKey back into a Windows Forms Keys value.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FCore.fservices;
using FTreeListObjects;
using OpenTK.Graphics;

public sealed class KeyMapper : IKeyMapper
{
	public KeyService.FKey CreateKey(int keyCode, bool control, bool alt, bool shift, bool meta)
	{
		Keys keys = (System.Windows.Forms.Keys)keyCode;
		string name = keys.ToString();
		// Two key names are renamed before parsing so they can match FKey member names.
		if (name.Equals(ResourceStrings.GetString(1582430953)))
		{
			name = ResourceStrings.GetString(1582430876);
		}
		if (name.Equals(ResourceStrings.GetString(1582430864)))
		{
			name = ResourceStrings.GetString(1582430853);
		}
		KeyService.FKey key = KeyService.FKey.Unknown;
		// If parsing fails, TryParse sets key to FKey's zero value. The modifier bits are still
		// ORed on afterwards.
		Enum.TryParse<KeyService.FKey>(name, out key);
		if (control)
		{
			key |= KeyService.FKey.Control;
		}
		if (alt)
		{
			key |= KeyService.FKey.Alt;
		}
		if (shift)
		{
			key |= KeyService.FKey.Shift;
		}
		if (meta)
		{
			key |= KeyService.FKey.Meta;
		}
		return key;
	}
	public object ResolveKey(KeyService.FKey key)
	{
		Keys result = Keys.None;
		if ((key & KeyService.FKey.Control) != 0)
		{
			result |= Keys.Control;
		}
		if ((key & KeyService.FKey.Alt) != 0)
		{
			result |= Keys.Alt;
		}
		if ((key & KeyService.FKey.Shift) != 0)
		{
			result |= Keys.Shift;
		}
		// The mask keeps the low 16 bits, dropping higher modifier flags. Enum.Parse then maps
		// that code by name onto Keys and throws if no member has that name.
		KeyService.FKey code = (KeyService.FKey)0xFFFF & key;
		Keys parsed = (System.Windows.Forms.Keys)Enum.Parse(typeof(Keys), code.ToString());
		result |= parsed;
		return result;
	}
}
