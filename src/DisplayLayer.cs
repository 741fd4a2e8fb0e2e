/// <summary>
/// Layer a scene object is drawn and listed in.
/// </summary>
public enum DisplayLayer
{
    None,
    Default,
    /// <summary>The part layer under the name the base connector's selection and the object tree's part nodes test: set nowhere else, it is Default as Single is (Part keeps its number).</summary>
    Model = Default,
    Part = Default + 2,
    Imported,
    Support,
    Generated,
    Stl,
    /// <summary>The ordinary part layer, the one ObjectGroup's constructors set (Default): the slice, selection and totals lists test it under this name.</summary>
    Single = Default,
    /// <summary>The part layer under the name the orient-to-face tool and the job header's model list test: set nowhere else, it is Default as Single is.</summary>
    Common = Default,
    /// <summary>The part layer under the name the support join (JoinSupportsCommand) tests: set nowhere else, it is Default as Single is.</summary>
    Main = Default,
    Service = Stl + 4,
    Script,
    Leader,
    Link,
    Clamp,
    Overlay,
    MARKER,
    /// <summary>The part layer under the name the floor switch (FeatureListPanel) tests: set nowhere else, it is Default as Single is.</summary>
    OBJECT = Default,
    /// <summary>The slice-file layers (SLC, CLI, SVG) under the names the pick tests: a click on their curves goes to the active tool (SelectionEvent).</summary>
    FBitmap = Svg,
    FMatrix = Slices,
    /// <summary>The part layer under the name the pick and the pixel grid tool test (mesh parts): set nowhere else, it is Default as Single is.</summary>
    FMesh = Default,
    FModel = SliceContours,
    FStl = MARKER + 6,
    /// <summary>The part layer under the name the Creation Workshop manifest's model list tests: set nowhere else, it is Default as Single is (SliceContours keeps its number).</summary>
    LoadedManifold = Default,
    SliceContours = FStl + 2,
    Slices,
    Svg,
    flr_1,
}
