/*
 * Hands out shared services: a color mapper, the object from GetRenderer, a compositor, a settings
 * store, a session manager and a printer control by index, and opens scene and material files.
 */
#nullable enable
internal interface IServiceLocator
{
    IColorMapper GetColorMapper();
    ProfileFileDialog GetRenderer();
    Compositor GetCompositor();
    IDocumentSession GetSettingsStore();
    IPrinterControl GetControl(int index);
    IItemCollection GetSessionManager();
    ISceneNode OpenSceneFile(string path, bool select);
    ItemEventArgs OpenMaterial(string path, bool select);
}
