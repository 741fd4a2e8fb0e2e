/*
 * Carries one command as an Id string, a Topic string and an FSdcpCommandData payload, each
 * exposed through a plain get/set property with no validation.
 */
using FCore.fconfiguration;
using FCore.ftranslate;
using FCore.ftree;
using FCore.fprinterconnect.fzero;
using FCore.fprinterconnect.ftp;
using FCore.futility;
using FCore.fvoxeltree;
using System.Net.Sockets;
using System.Net;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Runtime.Serialization.Formatters.Binary;
using FCore.fmodel.fslice;
using static System.Net.WebRequestMethods;
using FCore.fprinterconnect.sdcp_ctb;
using FUserControl;
using FCore.fdialog;

namespace FCore.fprinterconnect.sdcp_ctb
{
    class FSdcpCommand
    {
        string _Id;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// All three fields start null and every setter accepts any value, including null. Nothing
        /// here links Id or Topic to the contents of Data.
        /// </summary>
        FSdcpCommandData _Data;
        public FSdcpCommandData Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        string _Topic;
        public string Topic
        {
            get { return _Topic; }
            set { _Topic = value; }
        }
    }
}
