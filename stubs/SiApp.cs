// Stand-in for the 3Dconnexion SpaceMouse SDK wrapper (FCore.fcode.ui.SiApp, P/Invoke into the
// Windows-only siappdll). No device driver is available here: SiInitialize reports that the driver
// is missing, so the program runs without a SpaceMouse (AppStartup.InitializeNativeApp logs it).
// Names on the right of the obfuscated aliases are the readable ones the other callers use.
using System;

namespace FCore.fcode.ui
{
    public static class SiApp
    {
        public enum SiResult
        {
            Success = 0,
            SI_IS_EVENT = Success,
            SI_BAD_HANDLE = 1,
            SI_NO_DRIVER = 6,
            SI_NOT_EVENT = 8,
        }

        /// <summary>The result codes under their SDK name.</summary>
        public static class SpwRetVal
        {
            public const SiResult SI_IS_EVENT = SiResult.SI_IS_EVENT;
            public const SiResult SI_NOT_EVENT = SiResult.SI_NOT_EVENT;
        }

        public enum SiEventType
        {
            Zero = 0,
            ZeroEvent = Zero,
            Motion = 1,
            MotionEvent = Motion,
            ButtonPress = 2,
            CmdEvent = ButtonPress,
            ButtonRelease = 3,
        }

        public enum SiHintType
        {
            Embedded = 0,
            dje_zW690KNOKX0JA48_ejd = Embedded,
            WindowTitle = 1,
            dje_zS9FKH1NAJBAUS4_ejd = WindowTitle,
            WindowClass = 2,
            dje_z111XN6VVL_ejd = WindowClass,
        }

        public enum SiCommand
        {
            ViewFront = 1,
            ViewTop = 2,
            ViewLeft = 3,
            ViewBottom = 4,
        }

        public enum SiKey
        {
            Front = 1,
            Top = 2,
            Left = 3,
            Bottom = 4,
        }

        public class SiOpenWinParams
        {
            public IntPtr WindowHandle;

            public IntPtr dje_zQ2MGZBBR_ejd { get => WindowHandle; set => WindowHandle = value; }
        }

        /// <summary>A window message that may carry a device event.</summary>
        public class SiGetEventData
        {
            public int Message;
            public IntPtr WParam;
            public IntPtr LParam;
        }

        public sealed class dje_zBVWC4BM8W3BSB3Q_ejd : SiGetEventData
        {
        }

        public sealed class SiMotionData
        {
            private readonly float[] values = new float[6];

            public float[] GetValues() => values;

            public float[] GetMData() => values;
        }

        public sealed class SiButtonData
        {
            public int Pressed;
            public SiKey Key;
            public SiCommand FunctionNumber;
        }

        public sealed class SiSpwEvent
        {
            private readonly SiMotionData motion = new SiMotionData();
            private readonly SiButtonData button = new SiButtonData();

            public SiEventType Type;

            public SiEventType GetEventType() => Type;

            public SiMotionData GetMotionData() => motion;

            public SiMotionData GetSpwData() => motion;

            public SiButtonData GetCommandData() => button;

            public SiButtonData GetButtonData() => button;
        }

        /// <summary>The driver is not present: always "no driver".</summary>
        public static SiResult SiInitialize() => SiResult.SI_NO_DRIVER;

        public static int SiTerminate() => 0;

        public static void SiOpenWinInitEx(SiOpenWinParams options, IntPtr window)
        {
            options.WindowHandle = window;
        }

        public static void SiOpenWinAddHintBoolEnum(SiOpenWinParams options, SiHintType hint, int value)
        {
        }

        public static void SiOpenWinAddHintStringEnum(SiOpenWinParams options, SiHintType hint, string value)
        {
        }

        /// <summary>No device: no view is opened.</summary>
        public static IntPtr SiOpenEx(string application, int device, IntPtr typeMask, int mode, SiOpenWinParams options) => IntPtr.Zero;

        public static SiResult SiClose(IntPtr view) => SiResult.Success;

        public static bool IsSpaceMouseMessage(int message) => false;

        public static void SiGetEventWinInit(SiGetEventData data, int message, IntPtr wParam, IntPtr lParam)
        {
            data.Message = message;
            data.WParam = wParam;
            data.LParam = lParam;
        }

        public static SiResult SiGetEvent(IntPtr view, int flags, SiGetEventData data, SiSpwEvent spwEvent) => SiResult.SI_NOT_EVENT;
    }
}
