/*
 * Settings object for support scaffolding that persists only its base-class data plus a fixed
 * property count, clones itself shallowly and draws no overlay.
 */
#pragma warning disable CS1591, CS1587, CS1570

using FCore.io;
using FCore.objects;
using SkiaSharp;
using System;

namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSupportScaffoldingSettings)]
    public sealed class FSupportScaffoldingSettings : FAttachedObjectSettings, IPersistentSettings
    {
        public short PropertyCount { get { return 6; } }
    
        public void Serialize(ObjectWriter writer)
        {
            if (!SettingsSerializationHelper.SkipBaseProperties)
            {
                base.Serialize(writer);
            }
    
            // Base data comes first and the count last; Deserialize reads them in this same order,
            // so the two methods must change together.
            SettingsSerializationHelper.WritePropertyCount(writer, PropertyCount);
        }
    
        public void Deserialize(ObjectReader reader)
        {
            if (!SettingsSerializationHelper.SkipBaseProperties)
            {
                base.Deserialize(reader);
            }
    
            SettingsSerializationHelper.ReadPropertyCount(reader);
        }
    
        public override FAttachedObjectSettings CreateInstance()
        {
            // MemberwiseClone copies fields shallowly, so reference-typed fields stay shared with
            // the original.
            FSupportScaffoldingSettings clone = (FSupportScaffoldingSettings)MemberwiseClone();
    
            return clone;
        }
    
        public override void DrawOverlay(int x, int y, SKCanvas canvas, string text = "")
        {
        }
    }
}
