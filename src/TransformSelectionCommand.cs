/*
 * Moves or rotates the selected parts from either parsed text arguments or a TransformSettings
 * object. ExecuteTransform applies one of rotation, absolute translation or relative translation
 * to every selected part, can then snap the parts to the pixel grid, and finally passes the same
 * settings to CommandRegistry.PositionCommand12. Each step sets SceneState.SuppressUpdates around
 * its loop over the parts and calls ApplyMoveGroup once afterwards. OnChanged places a new
 * ObjectTransformPanel when the main window's formsOpen check for that panel type returns true.
 */
using System;
using FCore.objects;

[ToolbarHint(CommandCategory.Move, "You can add relative translations or translate your selection to an absolute position. Rotations can be added as well manually here.", 0)]
sealed internal class TransformSelectionCommand : ElementBase2
{
    public TransformSelectionCommand() : base(EncodedStringTable.LookupString(-2032532858))
    {
        SetCategory(EncodedStringTable.LookupString(-2032466531));
        SetDescription(EncodedStringTable.LookupString(-2032466531));
        SetCompressed(true);
        SetElementType(typeof(UserControlMoveByVector));
        SetHelpText(LocalizedStrings.LocalizedText166());
        SetPreview(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText0392();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText0392();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // No panel is created or placed unless this check returns true.
        if (AppStartup.GetMainWindow().formsOpen<ObjectTransformPanel>())
        {
            var x = AppStartup.dialogFactory.IconAccept(EncodedStringTable.LookupString(-2032523566), false);
            var y1 = new ObjectTransformPanel(x);
            PlaceElement(y1, x);
        }
    }

    public CommandResult ExecuteTransform(TransformSettings settings)
    {
        // Rotation takes precedence, so settings flagged for both rotation and translation only
        // rotate.
        if (settings.IsRotation)
        {
            rotate(settings);
        }
        else if (settings.IsAbsoluteTranslation)
        {
            absoluteTranslate(settings);
        }
        else
        {
            relativeTranslate(settings);
        }
        // Grid alignment runs after the chosen transform, even when that transform returned early
        // on all-zero values.
        alignToPixelGrid(settings);
        // The window's parts the settings chose (StlObjects: the console's open fills AppSettings) move through the window's transform.
        CommandRegistry.PositionCommand12.ApplyTransform(settings);

        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] args)
    {
        TransformSettings settings = new TransformSettings();
        // A failed parse returns InvalidArguments without touching the scene.
        bool argumentParseResult = settings.Parse(args);

        if (!argumentParseResult) return CommandResult.InvalidArguments;

        return ExecuteTransform(settings);
    }

    public override void Save()
    {
        // A freshly constructed TransformSettings is described, so the logged line shows that
        // object's default attributes.
        TransformSettings settings = new TransformSettings();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + settings.DescribeAttributes());
    }

    private void relativeTranslate(TransformSettings s)
    {
        // All-zero translation returns before SuppressUpdates or ApplyMoveGroup is touched.
        if (s.TranslationX == 0 && s.TranslationY == 0 && s.TranslationZ == 0) return;

        SceneState.SuppressUpdates = true;
        foreach (ObjectGroup fstl in s.selectedParts)
        {
            fstl.translate(s.TranslationX, s.TranslationY, s.TranslationZ);
        }
        SceneState.SuppressUpdates = false;
        SceneState.ApplyMoveGroup(false);
    }

    private void absoluteTranslate(TransformSettings s)
    {
        SceneState.SuppressUpdates = true;
        foreach (ObjectGroup fstl in s.selectedParts)
        {
            // Moves each part so the anchor of its primary bounds chosen by
            // AbsoluteTranslationOrigin lands on the requested point; for example, target X 10
            // with the anchor at X 3 translates by 7.
            Vector33 diff = fstl.GetPrimaryBounds().GetAnchor(s.AbsoluteTranslationOrigin);
            fstl.translate(s.TranslationX - diff.X, s.TranslationY - diff.Y, s.TranslationZ - diff.Z);
        }
        SceneState.SuppressUpdates = false;
        SceneState.ApplyMoveGroup(false);
    }

    private void rotate(TransformSettings s)
    {
        // With no rotation on any axis, no pivot is computed and no update is triggered.
        if (s.RotationX == 0 && s.RotationY == 0 && s.RotationZ == 0) return;

        Vector33 positionBoundingBoxHelper = Vector33.Zero;

        if (s.RotateAroundCommonCenter)
        {
            // One pivot from the box around all selected parts; without this option each part
            // turns about its own bounds centre.
            positionBoundingBoxHelper = new BoundingBox2(s.selectedParts, true).GetCenter();
        }

        SceneState.SuppressUpdates = true;
        foreach (ObjectGroup fstl in s.selectedParts)
        {
            Vector33 position = fstl.GetPrimaryBounds().GetCenter();
            if (s.RotateAroundCommonCenter)
            {
                position = positionBoundingBoxHelper;
            }

            fstl.rotate(s.RotationX, s.RotationY, s.RotationZ, position);
        }
        SceneState.SuppressUpdates = false;
        SceneState.ApplyMoveGroup(false);
    }

    private void alignToPixelGrid(TransformSettings s)
    {
        if (!s.AutomaticAlignToPixelGrid) return;

        SceneState.SuppressUpdates = true;
        foreach (ObjectGroup fstl in s.selectedParts)
        {
            PixelGridTool.AlignSolid(fstl, false);
        }
        SceneState.SuppressUpdates = false;
        // This is the only step here that passes true to ApplyMoveGroup.
        SceneState.ApplyMoveGroup(true);
    }
}
