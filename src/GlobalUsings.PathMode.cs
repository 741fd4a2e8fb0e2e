// Orientation2 is the same enum as PathMode (CreaseLine takes PathMode.Minima/Edge as its Orientation2).
global using Orientation2 = PathMode;
