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

        public SKBitmap __nef9587a93d9f7657812c6eae() => GetIcon();
    }
}
