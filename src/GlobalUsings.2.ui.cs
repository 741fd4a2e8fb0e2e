// KeyService is the namespace that holds FKey (FCore.fservices.KeyService); files that import
// FCore.fservices write KeyService.FKey, which a using directive alone does not make visible.
global using KeyService = FCore.fservices.KeyService;
// bqm is the name older commands use for a menu entry (MenuAction).
global using bqm = MenuAction;
