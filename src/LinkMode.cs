/// <summary>
/// Cross-section a support connection (Connection) is built with: a round cylinder, a prism with 3
/// to 6 sides, an arc, or a sprue ring. The other names are the ones callers use for the same
/// shapes: NormalNode and Flange3..6 (from the profile's geometry type), Closed (a closed ring),
/// and the width modes of the sprue code (Auto, Manual, Fixed, Once, Straight, Default), which
/// are all round connections, and Taper (the star sprue's arms, thick in the middle), an arc.
/// </summary>
public enum LinkMode
{
    Cylinder,
    Triangular,
    Square,
    Pentagonal,
    Hexagonal,
    Arc,
    SprueRing,
    NormalNode = Cylinder,
    Flange3 = Triangular,
    Flange4 = Square,
    Flange5 = Pentagonal,
    Flange6 = Hexagonal,
    Closed = SprueRing,
    Default = Cylinder,
    Auto = Cylinder,
    Manual = Cylinder,
    Once = Cylinder,
    Taper = Arc,
    Fixed = Cylinder,
    Straight = Cylinder
}
