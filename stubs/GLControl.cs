// Stand-in for OpenTK.GLControl (the OpenTK.GLControl package, which no registry here serves).
// A Windows Forms UserControl that creates a real OpenGL context for its own window through OpenTK 2.0.0:
// on Linux/Mono it takes the X11 display, root window and screen from Mono's XplatUIX11 driver, on Windows
// the control's HWND. It keeps only the members GlView and GlViewport use: the GraphicsMode constructors,
// Context, VSync, MakeCurrent() and SwapBuffers().
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private readonly GraphicsMode format;
        private IGraphicsContext context;
        private IWindowInfo windowInfo;
        private bool vsync;

        public GLControl()
            : this(GraphicsMode.Default)
        {
        }

        public GLControl(GraphicsMode mode)
        {
            // The native back ends (GLX, WGL) are the ones that accept a foreign window; SDL2 does not.
            Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferNative });
            format = mode ?? GraphicsMode.Default;
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
        }

        /// <summary>The GL context of this control; asking for it creates the window handle (and so the context) if needed.</summary>
        [Browsable(false)]
        public IGraphicsContext Context
        {
            get
            {
                ValidateState();
                return context;
            }
        }

        [Browsable(false)]
        public GraphicsMode GraphicsMode
        {
            get { return context != null ? context.GraphicsMode : format; }
        }

        /// <summary>Swap interval 1 (true) or 0 (false); a value set before the context exists is applied when it is made.</summary>
        public bool VSync
        {
            get { return context != null ? context.SwapInterval != 0 : vsync; }
            set
            {
                vsync = value;
                if (context != null)
                {
                    context.MakeCurrent(windowInfo);
                    context.SwapInterval = value ? 1 : 0;
                }
            }
        }

        [Browsable(false)]
        public IWindowInfo WindowInfo
        {
            get { return windowInfo; }
        }

        public void MakeCurrent()
        {
            ValidateState();
            context.MakeCurrent(windowInfo);
        }

        public void SwapBuffers()
        {
            ValidateState();
            context.SwapBuffers();
        }

        /// <summary>Creates the window handle, and with it the context, when it does not exist yet.</summary>
        private void ValidateState()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (!IsHandleCreated)
            {
                CreateControl();
            }
            if (!IsHandleCreated)
            {
                CreateHandle();
            }
            if (context == null)
            {
                throw new InvalidOperationException("No GL context could be made for the control's window.");
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            DestroyContext();
            windowInfo = CreateWindowInfo(Handle);
            context = new GraphicsContext(format, windowInfo);
            context.MakeCurrent(windowInfo);
            ((IGraphicsContextInternal)context).LoadAll();
            context.SwapInterval = vsync ? 1 : 0;
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            DestroyContext();
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (context != null)
            {
                context.Update(windowInfo);
            }
            base.OnResize(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (context != null)
            {
                context.Update(windowInfo);
            }
            base.OnParentChanged(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The GL drawing covers the whole client area, so erasing the background only flickers.
            if (context == null)
            {
                base.OnPaintBackground(e);
            }
        }

        private void DestroyContext()
        {
            if (context != null)
            {
                context.Dispose();
                context = null;
            }
            if (windowInfo != null)
            {
                windowInfo.Dispose();
                windowInfo = null;
            }
        }

        private static IWindowInfo CreateWindowInfo(IntPtr handle)
        {
            if (Configuration.RunningOnWindows)
            {
                return OpenTK.Platform.Utilities.CreateWindowsWindowInfo(handle);
            }
            if (Configuration.RunningOnMacOS)
            {
                return OpenTK.Platform.Utilities.CreateMacOSWindowInfo(handle);
            }

            // Mono's X11 Windows Forms driver keeps its display connection, root window and screen in static fields.
            Type xplatui = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            if (xplatui == null)
            {
                throw new PlatformNotSupportedException("Windows Forms does not run on its X11 driver here.");
            }
            IntPtr display = (IntPtr)GetStaticField(xplatui, "DisplayHandle");
            IntPtr rootWindow = (IntPtr)GetStaticField(xplatui, "RootWindow");
            int screen = (int)GetStaticField(xplatui, "ScreenNo");
            return OpenTK.Platform.Utilities.CreateX11WindowInfo(display, screen, handle, rootWindow, IntPtr.Zero);
        }

        private static object GetStaticField(Type type, string name)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (field == null)
            {
                throw new MissingFieldException(type.FullName, name);
            }
            return field.GetValue(null);
        }
    }
}
