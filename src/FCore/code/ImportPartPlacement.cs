/*
 * Declares two serializable enums of setting choices whose members carry a PropertyInfoAttribute
 * with a text key. Most placement choices also name a strategy type through the attribute's type
 * property.
 */
namespace FCore.code
{
    [global::System.Serializable]
    public enum ImportPartPlacement
    {
        [PropertyInfoAttribute("CenterImportedParts", type = typeof(CenterPlacementStrategy))]
        Center,
        [PropertyInfoAttribute("ImportAutoPlacePart", type = typeof(AutoArrangePlacement))]
        AutoArrange,
        /// <summary>
        /// None is the only placement choice without a type. It sits at value 2, so the default
        /// placement is Center.
        /// </summary>
        [PropertyInfoAttribute("None")]
        None,
        [PropertyInfoAttribute("ImportAutoPlacePartBottomLeft", type = typeof(AutoArrangeBottomLeftPlacement))]
        AutoArrangeBottomLeft,
        [PropertyInfoAttribute("ImportAutoPlacePartBottomRight", type = typeof(AutoArrangeBottomRightPlacement))]
        AutoArrangeBottomRight,
        [PropertyInfoAttribute("ImportAutoPlacePartTopRight", type = typeof(AutoArrangeTopRightPlacement))]
        AutoArrangeTopRight,
        [PropertyInfoAttribute("ImportAutoPlacePartTopLeft", type = typeof(AutoArrangeTopLeftPlacement))]
        AutoArrangeTopLeft
    }
    [global::System.Serializable]
    public enum UIStyle
    {
        [PropertyInfoAttribute("BasicInterface")]
        Basic,
        [PropertyInfoAttribute("AdvancedInterface")]
        Advanced
    }
}
