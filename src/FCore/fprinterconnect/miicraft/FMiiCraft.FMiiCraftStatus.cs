using FCore.fconfiguration;
using FCore.ftranslate;
using FCore.ftree;
using FCore.fprinterconnect.fzero;
using FCore.fprinterconnect.ftp;
using FCore.futility;
using FCore.fvoxeltree;
using System.Net.Sockets;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Runtime.Serialization.Formatters.Binary;
using FCore.fmodel.fslice;
using FCore.fprinterconnect.nanodlp;
using System.Security.Principal;
using FCore;
using System.Net.Http;
using FCore.fprinterconnect.sdcp_ctb;
using System.Net.WebSockets;

namespace FCore.fprinterconnect.miicraft
{
    /// <summary>
    /// Holds a single FMiiCraftPrint reference, which stays null until it is assigned.
    /// </summary>
    class FMiiCraftStatus
    {
        FMiiCraftPrint _print;
        public FMiiCraftPrint print
        {
            get { return _print; }
            set { _print = value; }
        }
    }
}
