/*
 * Factory that returns a new instance of a fixed concrete type for each service on every call,
 * with nothing cached, so each caller gets its own object. GetControl builds an OpenTK
 * GraphicsMode from the default colour format and depth, an 8-bit stencil buffer and the requested
 * multisample count.
 */
using OpenTK.Graphics;

public sealed partial class ServiceLocator : IServiceLocator
{
	public IColorMapper GetColorMapper()
	{
		IColorMapper colorMapper = new RecordImpl();
		return colorMapper;
	}

	public ProfileFileDialog GetRenderer()
	{
		ProfileFileDialog dialog = new ModelFileDialog();
		return dialog;
	}

	public Compositor GetCompositor()
	{
		Compositor compositor = new FolderPicker();
		return compositor;
	}

	public IDocumentSession GetSettingsStore()
	{
		IDocumentSession session = new SourceImpl();
		return session;
	}

	public IPrinterControl GetControl(int samples)
	{
		return new GlView(new OpenTK.Graphics.GraphicsMode(GraphicsMode.Default.ColorFormat, GraphicsMode.Default.Depth, 8, samples));
	}

	public IItemCollection GetSessionManager()
	{
		IItemCollection collection = new MainForm();
		return collection;
	}

	public ISceneNode OpenSceneFile(string path, bool flag = false)
	{
		return new FileHandleImpl(path, flag);
	}

	public ItemEventArgs OpenMaterial(string path, bool flag = true)
	{
		return new PanelWindow(path, flag);
	}
}
