/// <summary>
/// Kind of a scene object (model, part, support, slice data ...).
/// </summary>
public enum ItemKind3
{
    Default,
    /// <summary>A model part: the kind a RenderContext gets (Default), which most readers test under this name.</summary>
    Model = Default,
    Part = 2,
    Group,
    Assembly,
    Support,
    Raft,
    Base,
    Positive,
    Reference,
    Svg,
    Slc,
    Cli,
    Slices,
    SliceCurves,
    Contours,
    Layers,
    Layer5,
    Label,
    Drain,
    Fixture,
    /// <summary>A model part counted by the job panel (JobSettingsPanel.CountTargets, among the Model-kind parts): Model.</summary>
    Solid = Model,
    /// <summary>The kind the height commands raise (ModelProcessor): a model part, as Model.</summary>
    Standard = Model,
    Imported = 23,
    FirstFloor,
    Top1,
    RootObject,
    FSlcFileDisplay,
    /// <summary>An imported model part (ModelImporter: the oversize check, the boxes new parts are placed among): Model.</summary>
    rw = Model,
    dje_zRBNBF9Q58S1ZZU7WVPJE037G12B4_ejd = 29,
}
