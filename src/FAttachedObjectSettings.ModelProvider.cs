namespace FCore.objects
{
    /// <summary>
    /// The settings written by a ChildItem through IValueSetter: the same values (the depth marker)
    /// as Serialize writes to a SettingsWriter, and read back by Deserialize.
    /// </summary>
    public partial class FAttachedObjectSettings : IModelProvider
    {
        void IModelProvider.LoadModel(IValueSetter setter)
        {
            SerializationHelper.ApplyDepth(setter, PropertyCount);
        }

        void IModelProvider.ReadModel(IValueReader reader)
        {
            Deserialize(reader);
        }
    }
}
