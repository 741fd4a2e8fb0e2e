/// <summary>
/// The names callers use for SceneState's fields. Each one is a ref to the field that holds the
/// value, so assignment, compound assignment and ref passing all reach the same storage.
/// </summary>
internal static partial class SceneState
{
    // ---- The five change flags (AppSettings InTransformBatch, SupportEnabled, IsPickingPass ...) ----

    /// <summary>Set around a batch of moves or rotations so each single change skips its refresh.</summary>
    public static ref bool BatchUpdateActive => ref featureFlag1;
    public static ref bool isBatchUpdate => ref featureFlag1;
    public static ref bool SuppressUpdates => ref featureFlag1;
    public static ref bool suspendRedraw => ref featureFlag1;
    public static ref bool isTransformPreview => ref featureFlag1;

    /// <summary>Set while a mirror pass runs; cleared only after the move group is applied.</summary>
    public static ref bool isMirroring => ref featureFlag2;

    /// <summary>Hides attachments and overlays of meshes and zeroes the clip plane's normal.</summary>
    public static ref bool hideAttachments => ref featureFlag3;
    public static ref bool hideOverlays => ref featureFlag3;

    /// <summary>
    /// The fourth flag is isBusyFlag: set during the pick pass (RenderTarget, like RenderBuffer sets
    /// AppSettings.IsDrainEnabled) and by the face-selection page; forces shading 0.
    /// </summary>
    public static ref bool isPickPass => ref isBusyFlag;
    public static ref bool ToggleValue => ref isBusyFlag;

    /// <summary>The fifth flag is isReady (with isBusyFlag it stops mesh overlays, like IsMultiMaterial).</summary>
    public static ref bool ppa => ref isReady;

    // ---- The five draw floats ----

    /// <summary>The offset value the parameter page hands to the shader (0 while unchecked).</summary>
    public static ref float shaderOffset => ref tolerance;
    public static ref float FirstCount => ref tolerance;

    /// <summary>The spacing value the parameter page hands to the shader.</summary>
    public static ref float shaderSpacing => ref floorOffset;
    public static ref float SecondCount => ref floorOffset;

    /// <summary>Zoom of the fixed (2D) views: they show 1.5 machine widths at 1.</summary>
    public static ref float fixedViewZoom => ref renderScale;
    public static ref float zoom2D => ref renderScale;
    public static ref float zoom => ref renderScale;
    public static ref float orthoZoom => ref renderScale;

    /// <summary>Zoom of the free orthographic view: it shows 2 machine widths at 1.</summary>
    public static ref float freeOrthoZoom => ref textScale;
    public static ref float zoomOrtho => ref textScale;
    public static ref float zoomTarget => ref textScale;
    public static ref float topZoom => ref textScale;

    /// <summary>Width in world units the 2D views show at zoom 1.</summary>
    public static ref float viewWidth2D => ref viewDistance;
    public static ref float viewSize => ref viewDistance;

    // ---- Camera (AppSettings EyePosition..UnitsPerPixel) ----

    /// <summary>Eye position.</summary>
    public static ref Vector33 cameraEye => ref pickPosition;
    public static ref Vector33 cameraPosition => ref pickPosition;
    public static ref Vector33 CameraPosition => ref pickPosition;
    public static ref Vector33 eyePosition => ref pickPosition;

    /// <summary>Camera up vector.</summary>
    public static ref Vector33 upVector => ref pickPositionDown;
    public static ref Vector33 cameraUp => ref pickPositionDown;

    /// <summary>Point the camera looks at.</summary>
    public static ref Vector33 lookAtPoint => ref pickOrigin;
    public static ref Vector33 cameraTarget => ref pickOrigin;
    public static ref Vector33 targetPosition => ref pickOrigin;

    public static ref Vector33 viewVector => ref pickDelta;

    /// <summary>viewVector made unit length (UpdateMoveDelta sets both); its Z compares the eye height against the target.</summary>
    public static ref Vector33 unitViewDirection => ref pickDirection;
    public static ref Vector33 viewDirection => ref pickDirection;

    /// <summary>World units per screen pixel.</summary>
    public static ref float worldPerPixel => ref zoomStep;
    public static ref float pixelSize => ref zoomStep;
    public static ref float pixelToWorld => ref zoomStep;
    public static ref float Zoom => ref zoomStep;

    // ---- Mesh-check overlays (AppSettings ShowNakedEdges..ShowNonPlanarHoles, in MeshCheckPanel order) ----

    public static ref bool ShowNakedEdges => ref displayFlag1;
    public static ref bool showSelectedEdges => ref displayFlag1;
    public static ref bool ShowPlanarHoles => ref displayFlag2;
    public static ref bool showContourLoops => ref displayFlag2;
    public static ref bool FirstTitlePart => ref displayFlag2;
    public static ref bool ShowNonManifoldEdges => ref displayFlag3;
    public static ref bool showFoldEdges => ref displayFlag3;
    public static ref bool ShowIntersectingFaces => ref displayFlag4;
    public static ref bool showFacePairs => ref displayFlag4;
    public static ref bool ShowInvertedNormals => ref displayFlag5;
    public static ref bool showFlaggedFaces => ref displayFlag5;
    public static ref bool ShowDegenerateFaces => ref displayFlag6;
    public static ref bool showHighlightedTriangles => ref displayFlag6;
    public static ref bool ShowDuplicateFaces => ref displayFlag7;
    public static ref bool showHighlightedFaces => ref displayFlag7;
    public static ref bool ShowDisjointParts => ref displayFlag8;
    public static ref bool ShowNonPlanarHoles => ref displayFlag9;
    public static ref bool showClosedContours => ref displayFlag9;
    public static ref bool AllowSubTitle => ref displayFlag9;

    // ---- Platform models ----

    /// <summary>Platform model keys whose asynchronous load has started but not finished.</summary>
    public static HashSet<string> pendingPlatformModels => pendingThumbnails;
}
