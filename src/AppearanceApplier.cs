using SkiaSharp;

/// <summary>
/// Render a node with specific SKColors.
/// </summary>
internal sealed class AppearanceApplier
{
    ///<summary>Node to render.</summary>
    public MeshModel Node;
    ///<summary>SKColor to render the node with for the upcoming frame.</summary>
    public SKColor Color;
    ///<summary>Thickness of the line of the node to render it with in the upcoming frame.</summary>
    public float LineWidth;
    public Matrix42 Mode;
    public Matrix42 FallbackMode;
    private bool change_orientation;
    private SKColor prior_color;
    private bool prior_selected;

    /// <summary>
    /// Without an orientation, Mode is identity and FallbackMode keeps its default. Without a
    /// color, gray is used.
    /// </summary>
    public AppearanceApplier(MeshModel nodeToChange, Matrix42? newOrientation = null, SKColor? newColor = null, float newLineThickness = 0.5f)
    {
        this.Node = nodeToChange;
        if (newOrientation != null)
        {
            this.Mode = newOrientation.Value;
            this.FallbackMode = newOrientation.Value.Inverted();
            change_orientation = true;
        }
        else
        this.Mode = Matrix42.Identity;

        if (newColor != null)
        {
            this.Color = newColor.Value;
        }
        else
        this.Color = SKColors.Gray;

        this.LineWidth = newLineThickness;
    }

    ///<summary>
    ///Render the node with the placed parameters.
    ///</summary>
    public void Apply()
    {
        // State is captured before any change and restored right after the single draw, so the
        // node's color, selection and transform end as they were.
        RetrieveNormalParameters();
        Node.Draw(default(DrawOptions?), null);
        ReturnParametersToState();
    }
    private void RetrieveNormalParameters()
    {
        prior_color = Node.GetColor();
        prior_selected = Node.IsSelected();
        if (prior_selected)
        {
            // Selection is cleared for the draw and set again afterwards.
            Node.Deselect();
        }
        if (change_orientation)
        {
            // A mirroring matrix reverses triangle winding, so the front face flips to clockwise
            // for this draw. The restore sets counterclockwise unconditionally.
            if (ListUtil.IsMirrored(Mode)) AppStartup.GetThemeManager().SetFrontFace(FrontFaceDirection.Cw);
            Node.MultiplyTransform(Mode);
        }
        Node.SetScaleFactor(LineWidth);
        Node.SetVisibleColor(Color);
    }
    private void ReturnParametersToState()
    {
        if (change_orientation)
        {
            if (ListUtil.IsMirrored(Mode)) AppStartup.GetThemeManager().SetFrontFace(FrontFaceDirection.Ccw);
            Node.MultiplyTransform(Mode.Inverted());
        }
        // The scale factor returns to 1, not to its value before Apply.
        Node.SetScaleFactor(1f);
        Node.SetVisibleColor(prior_color);
        if (prior_selected)
        {
            Node.Select();
        }
    }
}
