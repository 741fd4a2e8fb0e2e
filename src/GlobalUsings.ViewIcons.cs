// The repair panel MeshRepairTool opens is the open-edge repair panel.
global using RepairActionView = PathRoutingView;
// The icons of the right-view and point-line view commands (ViewIcons.cs).
global using RightView2 = RightViewIcon;
