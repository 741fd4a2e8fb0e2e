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
    /// Print settings for one printer, held as plain get/set properties. No setter checks its
    /// value, so negative or out-of-range numbers are stored unchanged.
    /// </summary>
    class FMiiCraftPrintParam
    {
        int _resin_total_num;
        public int resin_total_num
        {
            get { return _resin_total_num; }
            set { _resin_total_num = value; }
        }
        /// <summary>
        /// real_thickness and work_thickness are separate doubles. Nothing here links them, so
        /// setting one never changes the other.
        /// </summary>
        double _real_thickness;
        public double real_thickness
        {
            get { return _real_thickness; }
            set { _real_thickness = value; }
        }
        double _work_thickness;
        public double work_thickness
        {
            get { return _work_thickness; }
            set { _work_thickness = value; }
        }
        int _speed;
        public int speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        int _pwr_ratio;
        public int pwr_ratio
        {
            get { return _pwr_ratio; }
            set { _pwr_ratio = value; }
        }
        /// <summary>
        /// This is a separate field from FMiiCraftPrinterStatus.estimate_time, and nothing here
        /// copies either one into the other.
        /// </summary>
        int _estimate_time;
        public int estimate_time
        {
            get { return _estimate_time; }
            set { _estimate_time = value; }
        }
        int _total_running_time;
        public int total_running_time
        {
            get { return _total_running_time; }
            set { _total_running_time = value; }
        }
        int _proj_running_time;
        public int proj_running_time
        {
            get { return _proj_running_time; }
            set { _proj_running_time = value; }
        }
        int _resin;
        public int resin
        {
            get { return _resin; }
            set { _resin = value; }
        }
        int _total_resin;
        public int total_resin
        {
            get { return _total_resin; }
            set { _total_resin = value; }
        }
        int _cartridge_calb;
        public int cartridge_calb
        {
            get { return _cartridge_calb; }
            set { _cartridge_calb = value; }
        }
        int _zbottom_calb;
        public int zbottom_calb
        {
            get { return _zbottom_calb; }
            set { _zbottom_calb = value; }
        }
        int _front_focus_calb;
        public int front_focus_calb
        {
            get { return _front_focus_calb; }
            set { _front_focus_calb = value; }
        }
        int _rear_focus_calb;
        public int rear_focus_calb
        {
            get { return _rear_focus_calb; }
            set { _rear_focus_calb = value; }
        }
        int _focus_micro_step;
        public int focus_micro_step
        {
            get { return _focus_micro_step; }
            set { _focus_micro_step = value; }
        }
    }
}
