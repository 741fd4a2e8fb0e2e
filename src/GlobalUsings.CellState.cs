// CellState is the same enum as PointLocation (same values, same use).
global using CellState = PointLocation;
