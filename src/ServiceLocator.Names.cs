/// <summary>
/// The locator's members under the names that AppHost.Locator's callers use (with their argument names,
/// which the dynamic calls pass by name).
/// </summary>
public sealed partial class ServiceLocator
{
	public ISceneNode __n015a69a70f1aebcacad00a7a(string path, bool syncInvoke) => OpenSceneFile(path, syncInvoke);

	public ISceneNode CreateNode(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode GetTabGroup(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode GetOrCreateChild(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode GetOrAddNode(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode FindNode(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode AddNode(string path, bool select) => OpenSceneFile(path, select);

	public ISceneNode GetObject_Layer_FilePath_Of_ModelObject_With_EnsureFile(string path, bool select) => OpenSceneFile(path, select);

	public ItemEventArgs CreateEventArgs(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	public ItemEventArgs __n457240f10ed0bc2d6b24bf02(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	// The names the language page (AppHost.Folders), the infill tip (AppHost.Images) and the mesh repair (AppHost.MeshTrain) use.
	public ItemEventArgs GetFolder(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	public ItemEventArgs GetImage(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	// The name the volume preview's picture window (VolumePreviewNode) makes its window model by (AppHost.Translations).
	public ItemEventArgs GetText(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	// The name the Stl link makes the window of its program pick by (StlLinkExporter.ExportMesh, AppHost.Locator).
	public ItemEventArgs CreateOptions(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	public ISceneNode GetSelectedMeshes(string path, bool select) => OpenSceneFile(path, select);

	public ProfileFileDialog __n9fb38ac9727929f0677769e7() => GetRenderer();

	// The names the window layer's job import (ImportJob2, AppHost.Shell) makes its open dialog and its progress window by.
	public ProfileFileDialog CreateProfileDialog() => GetRenderer();

	public ItemEventArgs GetLocalFileName(string path, bool b_stopPropagation) => OpenMaterial(path, b_stopPropagation);

	public IColorMapper __n1a3cf21b33dc3af9a0f58bff() => GetColorMapper();

	public Compositor __n96b7f4fee0d805829dea732a() => GetCompositor();

	public IDocumentSession __n1eaf165c4ac090f711ff2060() => GetSettingsStore();

	public IPrinterControl __n6aa9ff5cef853b07f9fab4ff(int samples) => GetControl(samples);
}
