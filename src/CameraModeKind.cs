/// <summary>
/// How models are shaded in the 3D view (SceneState.cameraMode, AppSettings.RenderStyle); the value goes to the
/// model shader's view-mode uniform. ViewStyle is the same enum: the two names mark the same places in twin
/// code (ObjectGroup/RenderContext test SupportEdit/AttributeIcon, MeshModel/Mesh test Default).
/// </summary>
public enum CameraModeKind
{
    /// <summary>Plain shaded solid, the start-up style.</summary>
    Default = 0,

    /// <summary>Solid with the wireframe edges drawn over it.</summary>
    Shaded = 1,

    /// <summary>See-through (transparent) models.</summary>
    Filler = 2,

    /// <summary>Filled cross-section frame.</summary>
    FilledFrame = 3,

    /// <summary>The transparent view under the name ObjectGroup/RenderContext test (supports first, parts at half opacity): set nowhere else.</summary>
    SupportEdit = Filler,

    /// <summary>The sliced model preview.</summary>
    SLICED_MODEL = 5,

    Perspective = Default,
    Solid = Default,
    Edges = Shaded,
    Transparent = Filler,
    AttributeIcon = SupportEdit,
}
