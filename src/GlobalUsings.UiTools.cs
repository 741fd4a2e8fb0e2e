// KeyService is the namespace that holds FKey (FCore.fservices.KeyService); files that import
// FCore.fservices write KeyService.FKey, which a using directive alone does not make visible.
global using KeyService = FCore.fservices.KeyService;

// Tool types the viewport selection tests for, joined to the modes that do that work.
global using BindingTool = ObjectSelectionTask;   // binds the picked support parts of a model (ItemBinding)
global using LockTool = SupportRefreshTool;       // locks the picked drawable elements
global using ToolButton = ZalvaRa.ButtonBar;      // the labelled button bar in the 3D view (the workflow bar is one)
global using ImportDialog2 = MachineUpdateDialog;   // the merge-options dialog of a machine update (the settings summary names it so)
global using ProfileStore = ProjectState;   // the non-linear filter as NonLinearDialog names it
// The panels' progress bar is the WinForms one (ProgressIndicator; the factory's Spacer): the bar
// drawn in the 3D view is ViewProgressBar.
global using ProgressBar = ProgressIndicator;
global using Spacer = ProgressIndicator;
