// OrientedBox is ZalvaRa.Bounds2: a rectangle at any angle given by its four corners (the
// GeometryUtil and GeometryHelpers2 copies of the oriented-box routine build one each).
global using OrientedBox = ZalvaRa.Bounds2;
