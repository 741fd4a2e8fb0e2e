/*
 * Holds one printer profile as five plain settable values (id, title, description, cure time and
 * depth) and turns them into a single display line. No property checks or converts what it is
 * given.
 */
using FCore.fconfiguration;
using FCore.ftranslate;
using FCore.ftree;
using FCore.fprinterconnect.fzero;
using FCore.fprinterconnect.ftp;
using FCore.futility;
using FCore.fvoxeltree;
using System.Net.Sockets;
using System.Text;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Runtime.Serialization.Formatters.Binary;
using FCore.fmodel.fslice;
using System.Net.Http;
using System.Text.Json;
using System.Net.WebSockets;

namespace FCore.fprinterconnect.nanodlp
{
    class FNanoDLPProfile
    {
        int _ProfileID;
        public int ProfileID
        {
            get { return _ProfileID; }
            set { _ProfileID = value; }
        }
        string _Title;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        string _Desc;
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        float _CureTime;
        public float CureTime
        {
            get { return _CureTime; }
            set { _CureTime = value; }
        }
        float _Depth;
        public float Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        /// <summary>
        /// Joins id, title and depth with " - ", then places the cure time between two looked-up
        /// resource strings; Desc is left out. Both floats are rounded to three decimals in the
        /// current culture, so a Depth of 0.05 shows as 0.050 and a CureTime of 2.5 as 2.500. A
        /// null Title adds nothing to the line.
        /// </summary>
        public override string ToString()
        {
            return ProfileID + " - " + Title + " - " + Depth.ToString("0.000") + ResourceStrings.GetString(1582474995) + CureTime.ToString("0.000") + ResourceStrings.GetString(1582474976);
        }
    }
}
