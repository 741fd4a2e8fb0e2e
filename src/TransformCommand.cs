/*
 * Moves or rotates the objects listed in a TransformSettings. ApplyTransform runs one of rotation,
 * absolute translation or relative translation, then the optional pixel-grid alignment. Each step
 * sets AppSettings.IsSliceEnabled before its object loop and clears it before calling
 * RunWorkflowUpdate. Execute validates string arguments first. OnChanged opens an axis jog panel
 * when the panel host allows one.
 */
using System;
using FCore.objects;

[Image(SettingsPage.Move, @"You can add relative translations or translate your selection to an absolute position. Rotations can be added as well manually here.", 0)]
sealed class TransformCommand : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public CommandResult RunTransform(TransformSettings settings) => ApplyTransform(settings);

    public TransformCommand() : base(ResourceStrings.GetString(1582521745))
    {
        SetLabel(ResourceStrings.GetString(1582451900));
        SetTooltip(ResourceStrings.GetString(1582451900));
        IsDirty(true);
        SetItemType(typeof(ArcIcon));
        SetCategory(ResourceStrings2.MoveCategory());
        SetIsLoaded(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() => ResourceStrings2.TransformName();
    [System.Runtime.CompilerServices.SpecialName]
    public override string Description() => ResourceStrings2.TransformName();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // If CanOpen returns false, no node or panel is created.
        if (AppHost.GetPanelHost().CanOpen<AxisJogPanel>())
        {
            ISceneNode node = AppHost.SceneRoot.CreateNode(ResourceStrings.GetString(1582528373), false);
            AxisJogPanel panel = new AxisJogPanel(node);
            AddEntry(panel, node);
        }
    }

    public CommandResult ApplyTransform(TransformSettings a)
    {
        // Rotation takes precedence, so when IsRotation is set, any translation values are
        // ignored. Absolute translation is chosen over relative.
        if (a.IsRotation)
            Rotate(a);
        else if (a.IsAbsoluteTranslation)
            TranslateAbsolute(a);
        else
            TranslateRelative(a);

        // Alignment runs after every branch, including a branch that returned early because its
        // values were all zero.
        AlignToPixelGrid(a);
        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] args)
    {
        // Invalid arguments return InvalidArguments without moving anything.
        var cmdArgs = new TransformSettings();
        if (!cmdArgs.ValidateAttributes(args))
            return CommandResult.InvalidArguments;

        return ApplyTransform(cmdArgs);
    }

    public override void Commit()
    {
        var transformArgs = new TransformSettings();
        AppHost.Output(Name().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + transformArgs.DescribeAttributes());
    }

    private void TranslateRelative(TransformSettings a)
    {
        // All-zero offsets return at once, without touching the slice flag or running the workflow
        // update.
        if (a.TranslationX == 0f && a.TranslationY == 0f && a.TranslationZ == 0f)
            return;

        // Each object is offset by the same three amounts. Example: offsets 5, 0, 0 move every
        // object 5 along X.
        AppSettings.IsSliceEnabled = true;
        foreach (RenderContext item in a.StlObjects)
        {
            item.OffsetBy(a.TranslationX, a.TranslationY, a.TranslationZ);
        }
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
    }

    private void TranslateAbsolute(TransformSettings a)
    {
        // There is no all-zero early return here, since a target of zero is a real position.
        AppSettings.IsSliceEnabled = true;
        foreach (RenderContext item in a.StlObjects)
        {
            // Example: target X 50 with anchor X 20 gives an offset of 30, so the anchor lands on
            // the target. Each object is moved on its own, so several objects all end with their
            // anchor at the same point.
            Vector3 anchor = item.GetPrimaryBox().GetAnchor(a.AbsoluteTranslationOrigin);
            item.OffsetBy(a.TranslationX - anchor.X, a.TranslationY - anchor.Y, a.TranslationZ - anchor.Z);
        }
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
    }

    private void Rotate(TransformSettings a)
    {
        if (a.RotationX == 0f && a.RotationY == 0f && a.RotationZ == 0f)
            return;

        // The shared center is computed once from one box over all objects, before any rotation.
        // It stays Vector3.Zero2 and goes unused unless RotateAroundCommonCenter is set.
        Vector3 commonCenter = Vector3.Zero2;
        if (a.RotateAroundCommonCenter)
            commonCenter = new BoundingBox(a.StlObjects, true).Center();

        AppSettings.IsSliceEnabled = true;
        foreach (RenderContext item in a.StlObjects)
        {
            // By default each object turns about its own primary box center. The shared center
            // replaces it when requested.
            Vector3 center = item.GetPrimaryBox().Center();
            if (a.RotateAroundCommonCenter)
                center = commonCenter;

            item.RotateAround(a.RotationX, a.RotationY, a.RotationZ, center);
        }
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
    }

    private void AlignToPixelGrid(TransformSettings a)
    {
        // When alignment is not requested, it is skipped entirely, including the workflow update.
        if (!a.AutomaticAlignToPixelGrid)
            return;

        AppSettings.IsSliceEnabled = true;
        foreach (RenderContext item in a.StlObjects)
        {
            AlignFacesCommand.AlignObject(item, false);
        }
        AppSettings.IsSliceEnabled = false;
        // This step alone passes true to RunWorkflowUpdate; the three transform steps pass false.
        AppSettings.RunWorkflowUpdate(true);
    }
}
