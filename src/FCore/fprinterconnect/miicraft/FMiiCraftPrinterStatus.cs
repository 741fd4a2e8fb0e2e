/*
 * Holds a snapshot of printer identity, job progress, network and sensor readings as private
 * fields, each behind a public property that reads and writes the value unchanged. Nothing in the
 * class fills, parses or checks these values, so they carry whatever the caller assigns. Members
 * never assigned keep the language defaults of null, 0 or 0f.
 */
using FCore;
using OpenTK;
using SkiaSharp;

namespace FCore.fprinterconnect.miicraft;

class FMiiCraftPrinterStatus
{
    /// <summary>
    /// The identity and version members are plain strings with no parsing, and they read null until
    /// set.
    /// </summary>
    string model_name_;
    string device_name_;
    string serial_number_;
    string FW_version_;
    string FW_revision_;
    string HW_version_;
    string UI_version_;
    string printer_date_;
    /// <summary>
    /// These members are typed int rather than bool, so any integer can be stored and read back;
    /// the class gives no meaning to particular values.
    /// </summary>
    int is_upload_ok_;
    int is_upload3dp_state_;
    int upload3dp_time_;
    /// <summary>
    /// current_layer and total_layer are independent ints, and nothing here keeps current_layer
    /// within 0 to total_layer. A caller computing progress from them must guard against
    /// total_layer being 0.
    /// </summary>
    int current_layer_;
    int total_layer_;
    int estimate_time_;
    int state_;
    int is_print_lock_;
    int is_batch_processing_;
    int is_batch_mode_;
    /// <summary>
    /// Both addresses are kept as raw strings rather than parsed address objects, so any text,
    /// including malformed text, is accepted.
    /// </summary>
    string host_ip_;
    string printer_ip_;
    int memory_size_;
    int machine_op_time_;
    int le_op_time_;
    /// <summary>
    /// The six readings from env_temp_ through led_temp_ are float, so they start at 0f when unset.
    /// </summary>
    float env_temp_;
    float tec_dac_;
    float le_temp_;
    float le_humidity_;
    float dmd_temp_;
    float led_temp_;
    int printer_error_;

    public string model_name { get { return model_name_; } set { model_name_ = value; } }
    public string device_name { get { return device_name_; } set { device_name_ = value; } }
    public string serial_number { get { return serial_number_; } set { serial_number_ = value; } }
    public string FW_version { get { return FW_version_; } set { FW_version_ = value; } }
    public string FW_revision { get { return FW_revision_; } set { FW_revision_ = value; } }
    public string HW_version { get { return HW_version_; } set { HW_version_ = value; } }
    public string UI_version { get { return UI_version_; } set { UI_version_ = value; } }
    public string printer_date { get { return printer_date_; } set { printer_date_ = value; } }
    public int is_upload_ok { get { return is_upload_ok_; } set { is_upload_ok_ = value; } }
    public int is_upload3dp_state { get { return is_upload3dp_state_; } set { is_upload3dp_state_ = value; } }
    public int upload3dp_time { get { return upload3dp_time_; } set { upload3dp_time_ = value; } }
    public int current_layer { get { return current_layer_; } set { current_layer_ = value; } }
    public int total_layer { get { return total_layer_; } set { total_layer_ = value; } }
    public int estimate_time { get { return estimate_time_; } set { estimate_time_ = value; } }
    public int state { get { return state_; } set { state_ = value; } }
    public int is_print_lock { get { return is_print_lock_; } set { is_print_lock_ = value; } }
    public int is_batch_processing { get { return is_batch_processing_; } set { is_batch_processing_ = value; } }
    public int is_batch_mode { get { return is_batch_mode_; } set { is_batch_mode_ = value; } }
    public string host_ip { get { return host_ip_; } set { host_ip_ = value; } }
    public string printer_ip { get { return printer_ip_; } set { printer_ip_ = value; } }
    public int memory_size { get { return memory_size_; } set { memory_size_ = value; } }
    public int machine_op_time { get { return machine_op_time_; } set { machine_op_time_ = value; } }
    public int le_op_time { get { return le_op_time_; } set { le_op_time_ = value; } }
    public float env_temp { get { return env_temp_; } set { env_temp_ = value; } }
    public float tec_dac { get { return tec_dac_; } set { tec_dac_ = value; } }
    public float le_temp { get { return le_temp_; } set { le_temp_ = value; } }
    public float le_humidity { get { return le_humidity_; } set { le_humidity_ = value; } }
    public float dmd_temp { get { return dmd_temp_; } set { dmd_temp_ = value; } }
    public float led_temp { get { return led_temp_; } set { led_temp_ = value; } }
    public int printer_error { get { return printer_error_; } set { printer_error_ = value; } }


}
