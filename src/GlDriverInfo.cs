/// <summary>
/// The GL driver strings read once the view's context exists (Container reads them with GetRendererName), for the
/// about box and error reports.
/// </summary>
public static class GlDriverInfo
{
    public static string Vendor = string.Empty;

    public static string Version = string.Empty;

    public static string Renderer = string.Empty;

    public static string ShadingLanguageVersion = string.Empty;

    /// <summary>One line: renderer, vendor, GL and GLSL versions.</summary>
    public static string Describe()
    {
        return Renderer + " (" + Vendor + "), OpenGL " + Version + ", GLSL " + ShadingLanguageVersion;
    }
}

/// <summary>
/// Frees the GL objects of renderers that may never have been created (null is ignored).
/// </summary>
internal static class GlResource
{
    public static void Release(MeshBase renderer)
    {
        renderer?.Suspend();
    }

    public static void Release(ContourRenderer renderer)
    {
        renderer?.Suspend();
    }

    public static void Release(ThickLineRenderer renderer)
    {
        renderer?.End();
    }

    public static void Release(GlTexture texture)
    {
        texture?.Suspend();
    }
}
