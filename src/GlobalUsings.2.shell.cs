// Old (obfuscated) names of shell types that callers still use.
global using cma = AppHost;
global using yn = INamedItem;
global using tb = IDisplaySettings;
global using ceh = IToggleItem;
global using bio = IColorItem;
global using bco = OnlineLicense;
global using ard = System.Collections.Generic.List<IPersistable>;
global using das = System.EventHandler;
global using cze = SceneEntity;
global using PrinterSettings = PrintSettings;
global using NanoDLPProfile = FCore.fprinterconnect.nanodlp.FNanoDLPProfile;
