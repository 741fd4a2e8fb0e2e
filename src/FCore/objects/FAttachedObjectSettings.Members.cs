using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Caller names of the attached-object settings' members. Every copy name returns
    /// CreateInstance (which subclasses override with a copy of themselves); WriteProperties and
    /// ReadProperties are the base block the subclasses write before their own values.
    /// </summary>
    public partial class FAttachedObjectSettings
    {
        public void WriteProperties(SettingsWriter w) => Serialize(w);

        public void ReadProperties(IValueReader r) => Deserialize(r);

        public FAttachedObjectSettings Clone() => CreateInstance();

        public FAttachedObjectSettings Copy() => CreateInstance();

        public FAttachedObjectSettings GetCopy() => CreateInstance();

        public FAttachedObjectSettings CreateCopy() => CreateInstance();

        public FAttachedObjectSettings CloneSettings() => CreateInstance();

        public FAttachedObjectSettings CloneSupportSettings() => CreateInstance();

        public FAttachedObjectSettings CloneWithModel() => CreateInstance();

        public FAttachedObjectSettings __nc3075fe77575959dc1704d4d() => CreateInstance();

        public FAttachedObjectSettings __nb6090f8fcfff99d36d8486bf() => CreateInstance();

        public string __n2b34c7bb2afcd23c2b9cb502() => GetTitle();

        public Type __n9264d4d38eef93fc159aeef9() => GetIconType();

        public SKBitmap __nef9587a93d9f7657812c6eae() => GetIcon();

        /// <summary>The preview scale the settings editor draws with.</summary>
        public float __n9332111380fbc51eb28b90e1() => GetOpacity();

        public void __n355bec6196a4974164b9e931(int width, int height, SKCanvas g, string name) => DrawOverlay(width, height, g, name);
    }
}
