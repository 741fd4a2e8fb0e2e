using System;
using OpenTK.Graphics.OpenGL;

internal static partial class DebugDraw
{
    /// <summary>
    /// The OpenGL extensions of the current context, one name per entry; empty when no context is
    /// current or the driver gives none.
    /// </summary>
    public static string[] GlExtensions
    {
        get
        {
            try
            {
                string all = AppStartup.GetThemeManager()?.GetString(StringName.Extensions);
                return string.IsNullOrEmpty(all) ? new string[0] : all.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
