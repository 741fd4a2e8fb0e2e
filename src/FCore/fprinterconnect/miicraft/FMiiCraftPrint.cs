/*
 * Holds a flat set of values, namely two parameter objects plus many integers, doubles and
 * strings, each behind a public property whose getter returns its private field and whose setter
 * overwrites it with no check, conversion or side effect. Nothing in the class ties one value to
 * another or needs any order of calls, so callers may set fields in any order and always read back
 * exactly what they last stored. String fields start as empty strings, motor_objdetection starts
 * at -1, and every other field starts at its type's default value.
 */
namespace FCore.fprinterconnect.miicraft
{
  /// <summary>
  /// The class declares no access modifier, so it is internal and usable only inside its own
  /// assembly. It also declares no constructor, so the implicit parameterless one runs the field
  /// initializers below and leaves every other field at its default.
  /// </summary>
  class FMiiCraftPrint
  {
    /// <summary>
    /// Not assigned anywhere in this class, so it keeps its type's default until a caller sets
    /// device_param; the property returns exactly what was stored.
    /// </summary>
    private FMiiCraftDeviceParam _device_param;
    /// <summary>
    /// Like _device_param, filled only through its property; the class never reads it for any
    /// calculation of its own.
    /// </summary>
    private FMiiCraftPrintParam _print_param;
    /// <summary>
    /// From here on, each integer field is only stored and returned, never compared or interpreted
    /// here. Any meaning given to 0, 1 or other values comes from the code that sets and reads
    /// them.
    /// </summary>
    private int _warnmsgsetting;
    private int _uniform_cal;
    private int _printjob_save;
    private int _ui_type;
    /// <summary>
    /// _initial_curing_time, _initial_layer and _middle_layer are separate values; setting one
    /// never adjusts another, and no ordering between them is enforced.
    /// </summary>
    private int _initial_curing_time;
    private int _initial_layer;
    private int _middle_layer;
    /// <summary>
    /// Temperature-style doubles are kept at full double precision with no rounding or unit
    /// conversion; a NaN or infinity passed to the setter is stored as given.
    /// </summary>
    private double _led_temp0;
    private double _led_temp1;
    private double _dmd_temp0;
    private int _light_sensor0;
    /// <summary>
    /// Initialized to an empty string so a read before any assignment returns a non-null string;
    /// the setter still accepts null, after which the getter returns null.
    /// </summary>
    private string _zipfile_name = "";
    private string _model_name = "";
    private string _videofile_name = "";
    private string _resin_name = "";
    private int _is_preview_building;
    private int _is_fpga_upload_ok;
    private int _resin_lock;
    private int _resin_lock_result;
    private int _resin_volume;
    private int _rfid_print;
    private int _model_volume;
    /// <summary>
    /// The class does not enforce that _layer stays within 0.._total_layer; each setter stores its
    /// value independently, so for example layer 120 with total_layer 100 is held without
    /// complaint.
    /// </summary>
    private int _layer;
    private int _total_layer;
    /// <summary>
    /// Held as a raw integer with no mapping to named states; any value, including negatives, is
    /// kept unchanged.
    /// </summary>
    private int _state;
    private int _le_hdmi_unplug;
    private int _system_fan_fail;
    private int _door_opened;
    private int _doorlocksetting;
    private int _is_print_lock;
    /// <summary>
    /// The three address strings are independent; assigning current_ip does not copy from or update
    /// remote_ip or local_ip.
    /// </summary>
    private string _remote_ip = "";
    private string _local_ip = "";
    private string _current_ip = "";
    private int _motor_location;
    private int _curing_time;
    /// <summary>
    /// No clamping, so a value outside 0..100 is stored and returned as given.
    /// </summary>
    private int _upload_percent;
    private int _upload3dp_time;
    private int _is_upload3dp_state;
    private int _machine_time;
    private int _print_time;
    private int _is_batch_processing;
    private int _is_batch_mode;
    private int _is_processing_state;
    private int _is_motor_busy;
    private int _is_factory_mode;
    private int _resin_check;
    private int _is_advanced_thickness;
    private int _is_warm_up;
    private int _test_mode;
    private int _runin_mode;
    private int _calb_rw_mode;
    private int _setup_mode;
    private int _mixing_mode;
    private int _releaseip_countdown;
    private int _upgrade_processing;
    private int _releaseip_max;
    /// <summary>
    /// Kept as a plain integer; the class attaches no message or lookup to it.
    /// </summary>
    private int _system_errorcode;
    private int _config_type;
    /// <summary>
    /// Width and height are stored separately with no check that either is positive; a zero or
    /// negative value is kept as given.
    /// </summary>
    private int _display_width;
    private int _display_height;
    /// <summary>
    /// _scale_x/_scale_y and their _user counterparts are four independent doubles; writing a _user
    /// value never changes the non-user value, and no product or combination of them is computed
    /// here.
    /// </summary>
    private double _scale_x;
    private double _scale_y;
    private double _scale_x_user;
    private double _scale_y_user;
    /// <summary>
    /// _power_calb and _power_calb_user are likewise stored side by side with no link between them.
    /// </summary>
    private double _power_calb;
    private double _power_calb_user;
    private int _is_pump_enable;
    private int _request_picker;
    /// <summary>
    /// Nothing keeps _current0 between _current_min0 and _current_max0, or the min below the max.
    /// For example, min 50, max 40 and current 60 can all be stored at once; the same holds for the
    /// channel-1 trio below.
    /// </summary>
    private int _current_min0;
    private int _current_max0;
    private int _current0;
    private int _current_min1;
    private int _current_max1;
    private int _current1;
    private int _print_delay;
    /// <summary>
    /// No bound check ties _zmotor_position to this maximum; each value is written independently
    /// through its own property.
    /// </summary>
    private int _max_zmotor_position;
    private int _pwr_key_push;
    private int _zmotor_position;
    private int _tmotor_position;
    /// <summary>
    /// _zmicro_step and _zstep_um are both stored raw; the class does no conversion between steps
    /// and any other unit.
    /// </summary>
    private int _zmicro_step;
    private int _zstep_um;
    /// <summary>
    /// Each sensor field is a separate integer; the class does not derive one reading from another
    /// or check them against each other.
    /// </summary>
    private int _ztop_sensor;
    private int _zbottom_sensor;
    private int _tilt_sensor;
    private int _rfront_sensor;
    private int _rrear_sensor;
    private int _led_on;
    private int _memory_size;
    /// <summary>
    /// Like the other doubles, these readings are stored without range checks or rounding.
    /// </summary>
    private double _env_temp;
    private double _le_temp;
    private int _le_humidity;
    private int _tec_dac;
    private int _heater_is_installed;
    /// <summary>
    /// Starts at -1 instead of the default 0. Until a caller assigns it, a read returns -1, so a
    /// stored 0 can be told apart from the untouched state unless a caller itself stores -1.
    /// </summary>
    private int _motor_objdetection = -1;
    /// <summary>
    /// Every property in this class follows this pattern: the getter reads the backing field and
    /// the setter writes it. There is no locking, so if several threads use one instance, nothing
    /// here orders their reads and writes.
    /// </summary>
    public FMiiCraftDeviceParam device_param
    {
      get
      {
        return this._device_param;
      }
      set
      {
        this._device_param = value;
      }
    }
    public FMiiCraftPrintParam print_param
    {
      get
      {
        return this._print_param;
      }
      set
      {
        this._print_param = value;
      }
    }
    public int warnmsgsetting
    {
      get
      {
        return this._warnmsgsetting;
      }
      set
      {
        this._warnmsgsetting = value;
      }
    }
    public int uniform_cal
    {
      get
      {
        return this._uniform_cal;
      }
      set
      {
        this._uniform_cal = value;
      }
    }
    public int printjob_save
    {
      get
      {
        return this._printjob_save;
      }
      set
      {
        this._printjob_save = value;
      }
    }
    public int ui_type
    {
      get
      {
        return this._ui_type;
      }
      set
      {
        this._ui_type = value;
      }
    }
    public int initial_curing_time
    {
      get
      {
        return this._initial_curing_time;
      }
      set
      {
        this._initial_curing_time = value;
      }
    }
    public int initial_layer
    {
      get
      {
        return this._initial_layer;
      }
      set
      {
        this._initial_layer = value;
      }
    }
    public int middle_layer
    {
      get
      {
        return this._middle_layer;
      }
      set
      {
        this._middle_layer = value;
      }
    }
    public double led_temp0
    {
      get
      {
        return this._led_temp0;
      }
      set
      {
        this._led_temp0 = value;
      }
    }
    public double led_temp1
    {
      get
      {
        return this._led_temp1;
      }
      set
      {
        this._led_temp1 = value;
      }
    }
    public double dmd_temp0
    {
      get
      {
        return this._dmd_temp0;
      }
      set
      {
        this._dmd_temp0 = value;
      }
    }
    public int light_sensor0
    {
      get
      {
        return this._light_sensor0;
      }
      set
      {
        this._light_sensor0 = value;
      }
    }
    /// <summary>
    /// Because the getter returns the field directly, reading before any set yields the empty
    /// string from the initializer rather than null.
    /// </summary>
    public string zipfile_name
    {
      get
      {
        return this._zipfile_name;
      }
      set
      {
        this._zipfile_name = value;
      }
    }
    public string model_name
    {
      get
      {
        return this._model_name;
      }
      set
      {
        this._model_name = value;
      }
    }
    public string videofile_name
    {
      get
      {
        return this._videofile_name;
      }
      set
      {
        this._videofile_name = value;
      }
    }
    public string resin_name
    {
      get
      {
        return this._resin_name;
      }
      set
      {
        this._resin_name = value;
      }
    }
    public int is_preview_building
    {
      get
      {
        return this._is_preview_building;
      }
      set
      {
        this._is_preview_building = value;
      }
    }
    public int is_fpga_upload_ok
    {
      get
      {
        return this._is_fpga_upload_ok;
      }
      set
      {
        this._is_fpga_upload_ok = value;
      }
    }
    public int resin_lock
    {
      get
      {
        return this._resin_lock;
      }
      set
      {
        this._resin_lock = value;
      }
    }
    public int resin_lock_result
    {
      get
      {
        return this._resin_lock_result;
      }
      set
      {
        this._resin_lock_result = value;
      }
    }
    public int resin_volume
    {
      get
      {
        return this._resin_volume;
      }
      set
      {
        this._resin_volume = value;
      }
    }
    public int rfid_print
    {
      get
      {
        return this._rfid_print;
      }
      set
      {
        this._rfid_print = value;
      }
    }
    public int model_volume
    {
      get
      {
        return this._model_volume;
      }
      set
      {
        this._model_volume = value;
      }
    }
    /// <summary>
    /// Writing layer does not touch total_layer or any progress-related field; a caller that wants
    /// them kept consistent must set each one itself.
    /// </summary>
    public int layer
    {
      get
      {
        return this._layer;
      }
      set
      {
        this._layer = value;
      }
    }
    public int total_layer
    {
      get
      {
        return this._total_layer;
      }
      set
      {
        this._total_layer = value;
      }
    }
    public int state
    {
      get
      {
        return this._state;
      }
      set
      {
        this._state = value;
      }
    }
    public int le_hdmi_unplug
    {
      get
      {
        return this._le_hdmi_unplug;
      }
      set
      {
        this._le_hdmi_unplug = value;
      }
    }
    public int system_fan_fail
    {
      get
      {
        return this._system_fan_fail;
      }
      set
      {
        this._system_fan_fail = value;
      }
    }
    public int door_opened
    {
      get
      {
        return this._door_opened;
      }
      set
      {
        this._door_opened = value;
      }
    }
    public int doorlocksetting
    {
      get
      {
        return this._doorlocksetting;
      }
      set
      {
        this._doorlocksetting = value;
      }
    }
    public int is_print_lock
    {
      get
      {
        return this._is_print_lock;
      }
      set
      {
        this._is_print_lock = value;
      }
    }
    public string remote_ip
    {
      get
      {
        return this._remote_ip;
      }
      set
      {
        this._remote_ip = value;
      }
    }
    public string local_ip
    {
      get
      {
        return this._local_ip;
      }
      set
      {
        this._local_ip = value;
      }
    }
    public string current_ip
    {
      get
      {
        return this._current_ip;
      }
      set
      {
        this._current_ip = value;
      }
    }
    public int motor_location
    {
      get
      {
        return this._motor_location;
      }
      set
      {
        this._motor_location = value;
      }
    }
    public int curing_time
    {
      get
      {
        return this._curing_time;
      }
      set
      {
        this._curing_time = value;
      }
    }
    /// <summary>
    /// Accepts any int, so a caller computing a percentage should clamp it before storing if a
    /// 0..100 range is expected elsewhere.
    /// </summary>
    public int upload_percent
    {
      get
      {
        return this._upload_percent;
      }
      set
      {
        this._upload_percent = value;
      }
    }
    public int upload3dp_time
    {
      get
      {
        return this._upload3dp_time;
      }
      set
      {
        this._upload3dp_time = value;
      }
    }
    public int is_upload3dp_state
    {
      get
      {
        return this._is_upload3dp_state;
      }
      set
      {
        this._is_upload3dp_state = value;
      }
    }
    public int machine_time
    {
      get
      {
        return this._machine_time;
      }
      set
      {
        this._machine_time = value;
      }
    }
    public int print_time
    {
      get
      {
        return this._print_time;
      }
      set
      {
        this._print_time = value;
      }
    }
    public int is_batch_processing
    {
      get
      {
        return this._is_batch_processing;
      }
      set
      {
        this._is_batch_processing = value;
      }
    }
    public int is_batch_mode
    {
      get
      {
        return this._is_batch_mode;
      }
      set
      {
        this._is_batch_mode = value;
      }
    }
    public int is_processing_state
    {
      get
      {
        return this._is_processing_state;
      }
      set
      {
        this._is_processing_state = value;
      }
    }
    public int is_motor_busy
    {
      get
      {
        return this._is_motor_busy;
      }
      set
      {
        this._is_motor_busy = value;
      }
    }
    public int is_factory_mode
    {
      get
      {
        return this._is_factory_mode;
      }
      set
      {
        this._is_factory_mode = value;
      }
    }
    public int resin_check
    {
      get
      {
        return this._resin_check;
      }
      set
      {
        this._resin_check = value;
      }
    }
    public int is_advanced_thickness
    {
      get
      {
        return this._is_advanced_thickness;
      }
      set
      {
        this._is_advanced_thickness = value;
      }
    }
    public int is_warm_up
    {
      get
      {
        return this._is_warm_up;
      }
      set
      {
        this._is_warm_up = value;
      }
    }
    public int test_mode
    {
      get
      {
        return this._test_mode;
      }
      set
      {
        this._test_mode = value;
      }
    }
    public int runin_mode
    {
      get
      {
        return this._runin_mode;
      }
      set
      {
        this._runin_mode = value;
      }
    }
    public int calb_rw_mode
    {
      get
      {
        return this._calb_rw_mode;
      }
      set
      {
        this._calb_rw_mode = value;
      }
    }
    public int setup_mode
    {
      get
      {
        return this._setup_mode;
      }
      set
      {
        this._setup_mode = value;
      }
    }
    public int mixing_mode
    {
      get
      {
        return this._mixing_mode;
      }
      set
      {
        this._mixing_mode = value;
      }
    }
    public int releaseip_countdown
    {
      get
      {
        return this._releaseip_countdown;
      }
      set
      {
        this._releaseip_countdown = value;
      }
    }
    public int upgrade_processing
    {
      get
      {
        return this._upgrade_processing;
      }
      set
      {
        this._upgrade_processing = value;
      }
    }
    public int releaseip_max
    {
      get
      {
        return this._releaseip_max;
      }
      set
      {
        this._releaseip_max = value;
      }
    }
    public int system_errorcode
    {
      get
      {
        return this._system_errorcode;
      }
      set
      {
        this._system_errorcode = value;
      }
    }
    public int config_type
    {
      get
      {
        return this._config_type;
      }
      set
      {
        this._config_type = value;
      }
    }
    public int display_width
    {
      get
      {
        return this._display_width;
      }
      set
      {
        this._display_width = value;
      }
    }
    public int display_height
    {
      get
      {
        return this._display_height;
      }
      set
      {
        this._display_height = value;
      }
    }
    public double scale_x
    {
      get
      {
        return this._scale_x;
      }
      set
      {
        this._scale_x = value;
      }
    }
    public double scale_y
    {
      get
      {
        return this._scale_y;
      }
      set
      {
        this._scale_y = value;
      }
    }
    /// <summary>
    /// Reading scale_x_user never falls back to scale_x; before it is set it returns the double
    /// default of 0.0.
    /// </summary>
    public double scale_x_user
    {
      get
      {
        return this._scale_x_user;
      }
      set
      {
        this._scale_x_user = value;
      }
    }
    public double scale_y_user
    {
      get
      {
        return this._scale_y_user;
      }
      set
      {
        this._scale_y_user = value;
      }
    }
    public double power_calb
    {
      get
      {
        return this._power_calb;
      }
      set
      {
        this._power_calb = value;
      }
    }
    public double power_calb_user
    {
      get
      {
        return this._power_calb_user;
      }
      set
      {
        this._power_calb_user = value;
      }
    }
    public int is_pump_enable
    {
      get
      {
        return this._is_pump_enable;
      }
      set
      {
        this._is_pump_enable = value;
      }
    }
    public int request_picker
    {
      get
      {
        return this._request_picker;
      }
      set
      {
        this._request_picker = value;
      }
    }
    public int current_min0
    {
      get
      {
        return this._current_min0;
      }
      set
      {
        this._current_min0 = value;
      }
    }
    public int current_max0
    {
      get
      {
        return this._current_max0;
      }
      set
      {
        this._current_max0 = value;
      }
    }
    /// <summary>
    /// Returns whatever was last stored, even if it lies outside the range held in current_min0 and
    /// current_max0.
    /// </summary>
    public int current0
    {
      get
      {
        return this._current0;
      }
      set
      {
        this._current0 = value;
      }
    }
    public int current_min1
    {
      get
      {
        return this._current_min1;
      }
      set
      {
        this._current_min1 = value;
      }
    }
    public int current_max1
    {
      get
      {
        return this._current_max1;
      }
      set
      {
        this._current_max1 = value;
      }
    }
    public int current1
    {
      get
      {
        return this._current1;
      }
      set
      {
        this._current1 = value;
      }
    }
    public int print_delay
    {
      get
      {
        return this._print_delay;
      }
      set
      {
        this._print_delay = value;
      }
    }
    public int max_zmotor_position
    {
      get
      {
        return this._max_zmotor_position;
      }
      set
      {
        this._max_zmotor_position = value;
      }
    }
    public int pwr_key_push
    {
      get
      {
        return this._pwr_key_push;
      }
      set
      {
        this._pwr_key_push = value;
      }
    }
    /// <summary>
    /// Stored independently of max_zmotor_position; a value larger than that maximum is accepted.
    /// </summary>
    public int zmotor_position
    {
      get
      {
        return this._zmotor_position;
      }
      set
      {
        this._zmotor_position = value;
      }
    }
    public int tmotor_position
    {
      get
      {
        return this._tmotor_position;
      }
      set
      {
        this._tmotor_position = value;
      }
    }
    public int zmicro_step
    {
      get
      {
        return this._zmicro_step;
      }
      set
      {
        this._zmicro_step = value;
      }
    }
    public int zstep_um
    {
      get
      {
        return this._zstep_um;
      }
      set
      {
        this._zstep_um = value;
      }
    }
    public int ztop_sensor
    {
      get
      {
        return this._ztop_sensor;
      }
      set
      {
        this._ztop_sensor = value;
      }
    }
    public int zbottom_sensor
    {
      get
      {
        return this._zbottom_sensor;
      }
      set
      {
        this._zbottom_sensor = value;
      }
    }
    public int tilt_sensor
    {
      get
      {
        return this._tilt_sensor;
      }
      set
      {
        this._tilt_sensor = value;
      }
    }
    public int rfront_sensor
    {
      get
      {
        return this._rfront_sensor;
      }
      set
      {
        this._rfront_sensor = value;
      }
    }
    public int rrear_sensor
    {
      get
      {
        return this._rrear_sensor;
      }
      set
      {
        this._rrear_sensor = value;
      }
    }
    public int led_on
    {
      get
      {
        return this._led_on;
      }
      set
      {
        this._led_on = value;
      }
    }
    public int memory_size
    {
      get
      {
        return this._memory_size;
      }
      set
      {
        this._memory_size = value;
      }
    }
    public double env_temp
    {
      get
      {
        return this._env_temp;
      }
      set
      {
        this._env_temp = value;
      }
    }
    public double le_temp
    {
      get
      {
        return this._le_temp;
      }
      set
      {
        this._le_temp = value;
      }
    }
    public int le_humidity
    {
      get
      {
        return this._le_humidity;
      }
      set
      {
        this._le_humidity = value;
      }
    }
    public int tec_dac
    {
      get
      {
        return this._tec_dac;
      }
      set
      {
        this._tec_dac = value;
      }
    }
    public int heater_is_installed
    {
      get
      {
        return this._heater_is_installed;
      }
      set
      {
        this._heater_is_installed = value;
      }
    }
    /// <summary>
    /// Reads -1 until a caller stores a value. After that, the getter returns the last value
    /// written, with no way to return to the initial -1 except by storing it explicitly.
    /// </summary>
    public int motor_objdetection
    {
      get
      {
        return this._motor_objdetection;
      }
      set
      {
        this._motor_objdetection = value;
      }
    }
  }
}
