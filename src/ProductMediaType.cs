/// <summary>
/// Branding media.
/// </summary>
public enum ProductMediaType
{
    SplashScreen_700x473_px,
    WelcomeBoxImage_300x400_px,
    WelcomeBoxText,
}
