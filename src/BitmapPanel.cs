/*
 * Builds a textured label quad. The constructor renders the text into a bitmap and uploads it.
 * UpdateTransform later sizes, rotates and places that quad from the camera state, and writes the
 * result as the preview shader's model matrix. The scale fields are recomputed on every
 * UpdateTransform call, so their getters report the last call's values.
 */
using SkiaSharp;

internal sealed class BitmapPanel : GlTexture
{
    private bool locked;
    private float scaleX;
    private float scaleY;
    private string label;
    private float angle;
    private Matrix4 transform;
    private Vector3 position;
    private bool centered;
    public bool ShowLabel = true;

    public BitmapPanel(bool isLocked, string text, Vector3 position, float angle, bool centered = false)
        : base(ResourceStrings.GetString(1582397475))
    {
        SetLocked(isLocked);
        this.angle = angle;
        this.position = position;
        this.centered = centered;
        SetLabel(text);

        // The themed grid color is the default background; when the pixel grid is shown, its
        // configured color replaces it.
        SKColor background = ThemeConfig.GetThemedGridColor();
        if (AppSettings.DisplayOptions().ShowPixelGrid)
            background = AppSettings.DisplayOptions().PixelGridColor;

        // The bitmap is disposed as soon as LoadBitmap returns, so it exists only for that call.
        using (SKBitmap bitmap = BitmapHelpers.CreateTextBitmap(text, ThemeConfig.ResolveFont(text), 20f, ThemeConfig.GetThemedTableColor(), background, 1f, true))
        {
            LoadBitmap(bitmap);
        }
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public float GetScaleX()
    {
        return scaleX;
    }

    public void SetScaleX(float value)
    {
        scaleX = value;
    }

    public float GetScaleY()
    {
        return scaleY;
    }

    public void SetScaleY(float value)
    {
        scaleY = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public void UpdateTransform()
    {
        // Height follows camera distance in the two distance-based modes, with divisors 70 or 130,
        // and follows zoom otherwise; for example, zoom 0.4 gives a height of 10.
        if (AppSettings.CameraMode == ShadingMode.Perspective)
        {
            Vector3 distance = Vector3.Zero2 - AppSettings.CameraPosition;
            SetScaleY(distance.Length() / 70f);
        }
        else if (AppSettings.CameraMode == ShadingMode.Orbit)
        {
            Vector3 distance = Vector3.Zero2 - AppSettings.CameraPosition;
            SetScaleY(distance.Length() / 130f);
        }
        else
        {
            SetScaleY(AppSettings.Zoom * 25f);
        }

        // Width keeps the texture's aspect ratio: a height of 10 on a 200 by 40 texture gives a
        // width of 50.
        SetScaleX(GetScaleY() * GetWidth() / GetHeight());

        // At plus or minus 90 degrees the label lies along Y, so its width is checked against the
        // build volume's Y size instead of X. A width above 80 percent of that size returns early
        // and leaves the previous model matrix in place.
        if (angle == 90f || angle == -90f)
        {
            if (GetScaleX() > AppSettings.BuildVolume().SizeY * 0.8f)
                return;
        }
        else if (GetScaleX() > AppSettings.BuildVolume().SizeX * 0.8f)
        {
            return;
        }

        Matrix4 scale = Matrix4.CreateScale(GetScaleX(), GetScaleY(), 1f);
        // When centered, the quad is shifted by half its height before the rotation, for example
        // by 5 for a height of 10.
        float offset = centered ? GetScaleY() / 2f : 0f;
        transform = Matrix4.CreateTranslation(0f, offset, 0f) * Matrix4.CreateRotationZ(angle * MathUtil.DegToRad) * Matrix4.CreateTranslation(position.X, position.Y, position.Z);

        // The model matrix is set while the texture is applied and is released right after. Scale
        // is kept outside the stored transform and multiplied in only here.
        Apply(true);
        AppHost.GetView().Preview.Shader.SetModel(scale * transform);
        Unbind();
    }
}
