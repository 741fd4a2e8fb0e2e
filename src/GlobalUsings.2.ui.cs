// UI part: tool types the viewport selection tests for, joined to the modes that do that work.
global using BindingTool = ObjectSelectionTask;   // binds the picked support parts of a model (ItemBinding)
global using LockTool = SupportRefreshTool;       // locks the picked drawable elements
global using ToolButton = ZalvaRa.ButtonBar;      // the labelled button bar in the 3D view (the workflow bar is one)
