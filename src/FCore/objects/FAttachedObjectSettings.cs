using SkiaSharp;
using System;
using FCore.io;

namespace FCore.objects
{
    /// <summary>
    /// Base settings of an attached object
    /// </summary>
    [Serializable]
    [FileType(FTypes.FAttachedObjectSettings)]
    public partial class FAttachedObjectSettings : ISerializableSettings
    {
        /// <summary>
        /// With zero properties the base writes only the depth marker, so ShowLettersOnProperties
        /// is not serialized here.
        /// </summary>
        public short PropertyCount { get => 0; }

        /// <summary>
        /// Writing and reading must stay symmetric: whatever WriteProperties emits, ReadProperties
        /// has to consume in the same order. Neither method is virtual.
        /// </summary>
        public void Serialize(SettingsWriter w)
        {
            SerializationHelper.ApplyDepth(w, PropertyCount);
        }

        public void Deserialize(IValueReader e)
        {
            SerializationHelper.LoadDepth(e);
        }

        #region Serializable Properties here

        public bool ShowLettersOnProperties { get; set; }

        #endregion

        #region Abstractions
        /// <summary>
        /// A function to return a new instance of the same object
        /// </summary>
        /// <returns></returns>
        public virtual FAttachedObjectSettings CreateInstance()
        {
            // A subclass that does not override this gets a plain FAttachedObjectSettings rather
            // than an instance of its own type.
            return new FAttachedObjectSettings();
        }

        /// <summary>
        /// Show this image on the object selection
        /// </summary>
        /// <returns></returns>
        public virtual SKBitmap GetIcon()
        {
            // Uses the same type that GetIconType returns.
            return IconCache.GetIcon(typeof(IconResource), null);
        }

        /// <summary>
        /// Get the type of the object
        /// This is to filter on the explorer the attached objects
        /// </summary>
        /// <returns></returns>
        public virtual Type GetIconType()
        {
            return typeof(IconResource);
        }

        /// <summary>
        /// Get the title on the object selector
        /// </summary>
        /// <returns></returns>
        public virtual string GetTitle()
        {
            return EncodedStringTable.LookupString(-2032513267);
        }

        /// <summary>
        /// Get the subtitle in the object selector
        /// </summary>
        /// <returns></returns>
        public virtual string GetSubtitle()
        {
            return EncodedStringTable.LookupString(-2032513267);
        }

        /// <summary>
        /// Get the category name on the object selector
        /// </summary>
        /// <returns></returns>
        public virtual string GetCategoryName()
        {
            return EncodedStringTable.LookupString(-2032513267);
        }

        /// <summary>
        /// Get the group name on the object selector
        /// </summary>
        /// <returns></returns>
        public virtual string GetGroupName()
        {
            return EncodedStringTable.LookupString(-2032513267);
        }

        /// <summary>
        /// Draws an overlay on the image of the object
        /// </summary>
        public virtual void DrawOverlay(int width, int height, SKCanvas g, string name)
        {
           
        }


        /// <summary>
        /// Gets the opacity
        /// </summary>
        /// <returns></returns>
        public virtual float GetOpacity()
        {
            // Objects are drawn at half opacity unless a subclass overrides this.
            return 0.5f;
        }

        #endregion

        /// <summary>
        /// Returns the selection color when name equals color ignoring case, and the transparent
        /// color otherwise. Both arguments must be non-null. ToLower uses the current culture.
        /// </summary>
        protected SKColor ResolveSelectionColor(string color, string name)
        {
            if (name.ToLower().Equals(color.ToLower()))
            {
                return SceneState.GetSettings().SelectionColor;
            }
            else
            {
                return ColorPalette.GetTransparentColor();
            }
        }
    }
}
