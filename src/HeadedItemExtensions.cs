using System.Windows.Forms;

/// <summary>Names the pages use for layout steps of the code boxes (IHeadedItem).</summary>
public static class HeadedItemExtensions
{
    /// <summary>Sets the height of the code box in pixels.</summary>
    public static void __nd381d0971214c42051cecb61(this IHeadedItem item, int height)
    {
        if (item is Control control)
        {
            control.Height = height;
        }
    }
}
