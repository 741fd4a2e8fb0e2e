using System.Windows.Forms;

/// <summary>Names the pages use for layout steps of the code boxes (IHeadedItem).</summary>
public static class HeadedItemExtensions
{
    /// <summary>Sets the height of the code box in pixels.</summary>
    public static void SetCodeBoxHeight(this IHeadedItem item, int height)
    {
        if (item is Control control)
        {
            control.Height = height;
        }
    }
}
