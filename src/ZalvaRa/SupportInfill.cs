/*
 * An infill object attached to a line that adds no settings of its own. Serialize and Deserialize
 * delegate to the base unless SerializationHelper.SkipBaseSerialization is set, then record the
 * depth using PropertyCount. Copies come from the base CopyState, cast to this type.
 */
using FCore.io;

namespace ZalvaRa
{
    [FileType(FTypes.FInfill)]
    internal sealed class SupportInfill : AttachedLineObject, ISerializableSettings
    {
        public short PropertyCount
        {
            get
            {
                // Zero because the class stores no values beyond its base.
                return 0;
            }
        }

        public void Serialize(SettingsWriter writer)
        {
            if (!SerializationHelper.SkipBaseSerialization)
            {
                base.Serialize(writer);
            }

            // Runs even when the base part is skipped, so writes and reads stay paired.
            SerializationHelper.ApplyDepth(writer, PropertyCount);
        }

        public void Deserialize(IValueReader reader)
        {
            if (!SerializationHelper.SkipBaseSerialization)
            {
                base.Deserialize(reader);
            }

            SerializationHelper.LoadDepth(reader);
        }

        public SupportInfill CopyInfill()
        {
            return (SupportInfill)CopyState();
        }

        protected override ObjectCopy CopyState()
        {
            return (SupportInfill)base.CopyState();
        }
    }
}
