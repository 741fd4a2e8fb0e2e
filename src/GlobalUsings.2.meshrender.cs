// Mesh and view part: the repair panel MeshRepairTool opens is the open-edge repair panel.
global using RepairActionView = PathRoutingView;
