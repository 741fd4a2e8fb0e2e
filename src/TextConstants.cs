/*
 * Holds shared text values: four ranked entries set to one identifier string, plus EmptyText as
 * String.Empty. These are mutable static fields, not constants.
 */
using System;
internal static class TextConstants
{
    public static string PrimaryText = "6a9b46a2-4e38-44ca-bc23-671270cb4326";
    public static string SecondaryText = "6a9b46a2-4e38-44ca-bc23-671270cb4326";
    public static string TertiaryText = "6a9b46a2-4e38-44ca-bc23-671270cb4326";

    public static string QuaternaryText = "6a9b46a2-4e38-44ca-bc23-671270cb4326";

    public static string EmptyText = String.Empty;

}
