/*
 * Holds one printer's status and settings as plain private fields, each exposed through a public
 * property whose getter returns the field and whose setter stores the value unchanged. No member
 * reads or writes any field but its own, so related values such as layer and total_layer, or
 * scale_x and scale_x_user, change only when a caller sets each one separately. Nothing is
 * validated, clamped, converted or announced on change. Until a setter runs, every numeric member
 * reads as zero, every string as null, and the two parameter members as their type's default
 * value.
 */
namespace FCore.fprinterconnect.miicraft
{
    /// <summary>
    /// Declared with no access modifier, so the class is internal to its assembly. With no
    /// constructor declared, the implicit parameterless one leaves every field at its default, and
    /// callers fill members in one property at a time, in any order.
    /// </summary>
    class FMiiCraftPrint
    {
        /// <summary>
        /// The only two members typed as separate parameter classes rather than a number or string.
        /// device_param and print_param hand back whatever was last stored, with no check on it.
        /// </summary>
        private FMiiCraftDeviceParam _device_param;
        private FMiiCraftPrintParam _print_param;
        /// <summary>
        /// This int and most fields below hold flags and modes as int rather than bool, so any
        /// value is accepted. 0, 1, 2 and -1 all round-trip unchanged, and what a nonzero value
        /// means is decided by the code that reads it.
        /// </summary>
        private int _warnmsgsetting;
        private int _uniform_cal;
        private int _printjob_save;
        private int _ui_type;
        private int _initial_curing_time;
        private int _initial_layer;
        private int _middle_layer;
        /// <summary>
        /// _led_temp0, _led_temp1 and _dmd_temp0 are double, so fractions survive: 36.75 reads back
        /// as 36.75. An int member such as _light_sensor0 only takes a double through an explicit
        /// cast, which truncates toward zero, so 36.75 becomes 36 and -2.5 becomes -2.
        /// </summary>
        private double _led_temp0;
        private double _led_temp1;
        private double _dmd_temp0;
        private int _light_sensor0;
        /// <summary>
        /// The four name fields are null until assigned. An empty string, surrounding spaces or any
        /// other text is stored exactly as given, because nothing here trims or inspects it.
        /// </summary>
        private string _zipfile_name;
        private string _model_name;
        private string _videofile_name;
        private string _resin_name;
        /// <summary>
        /// Like the other int flags, these keep whatever was last written. A reader that tests them
        /// with != 0 treats 1 and 2 the same, while a reader that tests == 1 does not.
        /// </summary>
        private int _is_preview_building;
        private int _is_fpga_upload_ok;
        private int _resin_lock;
        private int _resin_lock_result;
        private int _resin_volume;
        private int _rfid_print;
        private int _model_volume;
        /// <summary>
        /// _layer and _total_layer are independent, and nothing keeps _layer within
        /// 0.._total_layer. A ratio layer / total_layer divides by zero while _total_layer is still
        /// 0. With 50 and 200 it yields 0 in integer division, and 0.25 only after converting to
        /// double.
        /// </summary>
        private int _layer;
        private int _total_layer;
        /// <summary>
        /// _state is a bare int with no enumeration behind it here, so every int value is storable.
        /// Its default is 0.
        /// </summary>
        private int _state;
        private int _le_hdmi_unplug;
        private int _system_fan_fail;
        private int _door_opened;
        private int _doorlocksetting;
        private int _is_print_lock;
        /// <summary>
        /// The three IP members are kept as unparsed strings, so malformed text is stored as
        /// readily as a valid address. Setting current_ip leaves remote_ip and local_ip untouched.
        /// </summary>
        private string _remote_ip;
        private string _local_ip;
        private string _current_ip;
        /// <summary>
        /// _motor_location is not linked to _zmotor_position or _tmotor_position further down. Each
        /// changes only through its own setter.
        /// </summary>
        private int _motor_location;
        private int _curing_time;
        private int _upload_percent;
        private int _upload3dp_time;
        private int _is_upload3dp_state;
        /// <summary>
        /// _machine_time and _print_time are 32-bit ints with a maximum of 2,147,483,647. No unit
        /// is recorded or converted here.
        /// </summary>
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
        /// <summary>
        /// _releaseip_countdown and _releaseip_max are not tied together. A countdown larger than
        /// the maximum, or a negative one, is stored as given.
        /// </summary>
        private int _releaseip_countdown;
        private int _upgrade_processing;
        private int _releaseip_max;
        /// <summary>
        /// _system_errorcode is 0 until set. The class holds the number only and maps no code to a
        /// meaning.
        /// </summary>
        private int _system_errorcode;
        private int _config_type;
        /// <summary>
        /// Both dimensions start at 0 and accept any int, including zero and negatives.
        /// </summary>
        private int _display_width;
        private int _display_height;
        /// <summary>
        /// _scale_x and _scale_y are doubles separate from _scale_x_user and _scale_y_user below.
        /// Writing one pair never updates the other, so a caller that wants them equal must set all
        /// four.
        /// </summary>
        private double _scale_x;
        private double _scale_y;
        /// <summary>
        /// The user scale pair has no default other than 0.0, which is what it holds until
        /// assigned.
        /// </summary>
        private double _scale_x_user;
        private double _scale_y_user;

        /// <summary>
        /// _power_calb and _power_calb_user are independent doubles, each read and written only
        /// through its own property.
        /// </summary>
        private double _power_calb;

        /// <summary>
        /// Like every double member, this accepts NaN and infinities, and stores them without
        /// complaint.
        /// </summary>
        private double _power_calb_user;

        /// <summary>
        /// A pure pass-through. Reading device_param twice without a set in between gives the same
        /// stored value both times.
        /// </summary>
        public FMiiCraftDeviceParam device_param
        {
            get
            {
                return this._device_param;
            }
            // The setter overwrites without comparing to the old value and raises no notification.
            // A change is seen only by code that reads the property again.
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

        /// <summary>
        /// Every property from here through motor_objdetection has this same shape: the getter
        /// returns its own backing field and the setter assigns it. So the order in which
        /// properties are set never affects the values read.
        /// </summary>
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

        /// <summary>
        /// Returns the stored double as is. If the setter was given NaN, the getter returns NaN,
        /// and comparisons such as led_temp0 &gt; 40 are then false.
        /// </summary>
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
        /// Returns null before the first assignment. A caller building a path from zipfile_name has
        /// to allow for that.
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

        /// <summary>
        /// Setter and getter do no range check, so is_preview_building can hold 5 as easily as 0 or
        /// 1.
        /// </summary>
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
        /// Accepts negative values and values above total_layer. The setter does not consult
        /// total_layer.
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

        /// <summary>
        /// Setting total_layer does not reset or adjust layer. A new job's count leaves the
        /// previous layer value in place until it is written too.
        /// </summary>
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

        /// <summary>
        /// state is read and written as a raw int. Transitions between values are not checked, so
        /// any value may follow any other.
        /// </summary>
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

        /// <summary>
        /// Assigning null, an empty string or text that is not an address is accepted, and the
        /// getter returns exactly that.
        /// </summary>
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
        /// No clamp to 0..100 is applied: writing 150 reads back 150, and writing -1 reads back -1.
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

        /// <summary>
        /// print_time and machine_time are independent, so print_time may exceed machine_time if
        /// written that way.
        /// </summary>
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

        /// <summary>
        /// Nothing here counts this value down. It changes only when the setter is called.
        /// </summary>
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

        /// <summary>
        /// releaseip_max is not consulted when releaseip_countdown is set.
        /// </summary>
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

        /// <summary>
        /// display_width and display_height are read separately. An aspect ratio width / height in
        /// int gives 1920 / 1080 = 1, and about 1.78 only once converted to double.
        /// </summary>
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

        /// <summary>
        /// scale_x is returned as stored. A value of 0.0, its default, would collapse anything
        /// multiplied by it to zero.
        /// </summary>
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
        /// Independent of scale_x. Reading scale_x_user never falls back to scale_x when the user
        /// value is unset; it returns 0.0 instead.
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

        /// <summary>
        /// power_calb holds its own double. Setting power_calb_user does not change it.
        /// </summary>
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

        /// <summary>
        /// As with the scale pair, an unset power_calb_user reads as 0.0 rather than mirroring
        /// power_calb.
        /// </summary>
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

        /// <summary>
        /// From here on each backing field is declared beside its property instead of in the block
        /// at the top. This affects only layout: the fields still start at their defaults.
        /// </summary>
        private int _is_pump_enable;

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

        private int _request_picker;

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

        /// <summary>
        /// _current_min0, _current_max0 and _current0 carry no ordering rule. Min 100, max 50 and
        /// current 200 are all stored and read back unchanged.
        /// </summary>
        private int _current_min0;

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

        private int _current_max0;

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

        private int _current0;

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

        /// <summary>
        /// The second set, _current_min1, _current_max1 and _current1, mirrors the first in shape
        /// but shares no storage with it, so each of the six is set on its own.
        /// </summary>
        private int _current_min1;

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

        private int _current_max1;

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

        private int _current1;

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

        /// <summary>
        /// print_delay is an int with no unit attached here, and it accepts negatives.
        /// </summary>
        private int _print_delay;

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

        /// <summary>
        /// _max_zmotor_position does not bound _zmotor_position. A position above the maximum is
        /// stored when set.
        /// </summary>
        private int _max_zmotor_position;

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

        private int _pwr_key_push;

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
        /// _zmotor_position and _tmotor_position are separate ints, each changed only by its own
        /// setter.
        /// </summary>
        private int _zmotor_position;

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

        private int _tmotor_position;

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

        /// <summary>
        /// _zmicro_step and _zstep_um are ints, so any product such as zmotor_position * zstep_um
        /// stays integral. 4000 times 25 gives 100000 exactly, but a product beyond int range wraps
        /// unless computed as long or in a checked context.
        /// </summary>
        private int _zmicro_step;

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

        private int _zstep_um;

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

        /// <summary>
        /// The sensor members below are ints rather than bools, so a reading other than 0 or 1 is
        /// kept as is.
        /// </summary>
        private int _ztop_sensor;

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

        private int _zbottom_sensor;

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

        private int _tilt_sensor;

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

        /// <summary>
        /// _rfront_sensor and _rrear_sensor are independent. Both may hold the same value at once,
        /// since nothing makes them exclusive.
        /// </summary>
        private int _rfront_sensor;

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

        private int _rrear_sensor;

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

        /// <summary>
        /// _led_on is a plain int, set and read only through led_on, and changes no other field.
        /// </summary>
        private int _led_on;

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

        /// <summary>
        /// _memory_size is a 32-bit int, so it holds at most 2,147,483,647 of whatever unit the
        /// writer uses.
        /// </summary>
        private int _memory_size;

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

        /// <summary>
        /// _env_temp and _le_temp are doubles and keep fractions, while _le_humidity below is an
        /// int, so a humidity of 45.6 must be cast and becomes 45.
        /// </summary>
        private double _env_temp;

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

        private double _le_temp;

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

        private int _le_humidity;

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

        /// <summary>
        /// _tec_dac accepts any int. No range is applied here.
        /// </summary>
        private int _tec_dac;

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

        /// <summary>
        /// _heater_is_installed is 0 until set, the same as an explicit 0, so readers cannot tell
        /// "not reported" from "reported as 0".
        /// </summary>
        private int _heater_is_installed;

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
        /// The last member. Like all the others, _motor_objdetection is written only through its
        /// setter and read only through its getter.
        /// </summary>
        private int _motor_objdetection;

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
