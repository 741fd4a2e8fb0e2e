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
    /// Live readings from one printer. Strings start as null and numbers start as 0 until a value
    /// is assigned.
    /// </summary>
    class FMiiCraftPrinterStatus
    {
        string _model_name;
        public string model_name
        {
            get { return _model_name; }
            set { _model_name = value; }
        }
        string _device_name;
        public string device_name
        {
            get { return _device_name; }
            set { _device_name = value; }
        }
        string _serial_number;
        public string serial_number
        {
            get { return _serial_number; }
            set { _serial_number = value; }
        }
        string _FW_version;
        public string FW_version
        {
            get { return _FW_version; }
            set { _FW_version = value; }
        }
        string _FW_revision;
        public string FW_revision
        {
            get { return _FW_revision; }
            set { _FW_revision = value; }
        }
        string _HW_version;
        public string HW_version
        {
            get { return _HW_version; }
            set { _HW_version = value; }
        }
        string _UI_version;
        public string UI_version
        {
            get { return _UI_version; }
            set { _UI_version = value; }
        }
        /// <summary>
        /// printer_date is kept as text and never parsed here, so any string is accepted, including
        /// an empty one.
        /// </summary>
        string _printer_date;
        public string printer_date
        {
            get { return _printer_date; }
            set { _printer_date = value; }
        }
        /// <summary>
        /// The is_* members are int, not bool. Any integer is stored as given, and nothing here
        /// turns it into true or false.
        /// </summary>
        int _is_upload_ok;
        public int is_upload_ok
        {
            get { return _is_upload_ok; }
            set { _is_upload_ok = value; }
        }
        int _is_upload3dp_state;
        public int is_upload3dp_state
        {
            get { return _is_upload3dp_state; }
            set { _is_upload3dp_state = value; }
        }
        int _upload3dp_time;
        public int upload3dp_time
        {
            get { return _upload3dp_time; }
            set { _upload3dp_time = value; }
        }
        /// <summary>
        /// current_layer and total_layer are set independently. Nothing keeps current_layer within
        /// 0..total_layer, so code that computes progress from them must handle total_layer being
        /// 0.
        /// </summary>
        int _current_layer;
        public int current_layer
        {
            get { return _current_layer; }
            set { _current_layer = value; }
        }
        int _total_layer;
        public int total_layer
        {
            get { return _total_layer; }
            set { _total_layer = value; }
        }
        int _estimate_time;
        public int estimate_time
        {
            get { return _estimate_time; }
            set { _estimate_time = value; }
        }
        int _state;
        public int state
        {
            get { return _state; }
            set { _state = value; }
        }
        int _is_print_lock;
        public int is_print_lock
        {
            get { return _is_print_lock; }
            set { _is_print_lock = value; }
        }
        int _is_batch_processing;
        public int is_batch_processing
        {
            get { return _is_batch_processing; }
            set { _is_batch_processing = value; }
        }
        int _is_batch_mode;
        public int is_batch_mode
        {
            get { return _is_batch_mode; }
            set { _is_batch_mode = value; }
        }
        /// <summary>
        /// Both addresses are held as plain strings and are never parsed or validated here.
        /// </summary>
        string _host_ip;
        public string host_ip
        {
            get { return _host_ip; }
            set { _host_ip = value; }
        }
        string _printer_ip;
        public string printer_ip
        {
            get { return _printer_ip; }
            set { _printer_ip = value; }
        }
        int _memory_size;
        public int memory_size
        {
            get { return _memory_size; }
            set { _memory_size = value; }
        }
        int _machine_op_time;
        public int machine_op_time
        {
            get { return _machine_op_time; }
            set { _machine_op_time = value; }
        }
        int _le_op_time;
        public int le_op_time
        {
            get { return _le_op_time; }
            set { _le_op_time = value; }
        }
        /// <summary>
        /// Temperature and humidity readings are float, so the values held are the nearest float
        /// and not exact decimals.
        /// </summary>
        float _env_temp;
        public float env_temp
        {
            get { return _env_temp; }
            set { _env_temp = value; }
        }
        float _tec_dac;
        public float tec_dac
        {
            get { return _tec_dac; }
            set { _tec_dac = value; }
        }
        float _le_temp;
        public float le_temp
        {
            get { return _le_temp; }
            set { _le_temp = value; }
        }
        float _le_humidity;
        public float le_humidity
        {
            get { return _le_humidity; }
            set { _le_humidity = value; }
        }
        float _dmd_temp;
        public float dmd_temp
        {
            get { return _dmd_temp; }
            set { _dmd_temp = value; }
        }
        float _led_temp;
        public float led_temp
        {
            get { return _led_temp; }
            set { _led_temp = value; }
        }
        /// <summary>
        /// An int status left unset reads 0, the same as one that was explicitly assigned 0.
        /// </summary>
        int _printer_error;
        public int printer_error
        {
            get { return _printer_error; }
            set { _printer_error = value; }
        }
    }
}
