/*
 * Describes one printer-and-resin settings document as a tree of classes, with a hard-coded
 * default for every value. System.Text.Json attributes map each property to a JSON key. The
 * SettingsManifest(Machine, PrintProfile) constructor fills the tree from a machine and a print
 * profile. A SettingsMachineType gets the screen geometry, build size and image format. A
 * MachineExtern gets one factory resin and one user resin, whose exposure and lift values come
 * from the profile. Every nested object and array comes from a per-instance field initializer, so
 * two manifests share no state, and the JsonIgnore properties are only extra names for stored
 * values.
 */
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FCore.fjobV2.fpixeljob.fjobsinglefile.anycubiczip
{
    [Serializable]
    internal sealed class SettingsManifest
    {
        #region main struct
        #region public
        /// <summary>
        /// Written under the key "version". The machine constructor assigns the same string again,
        /// so both construction paths produce the same value.
        /// </summary>
        [JsonPropertyName("version")] public string Version { get; set; } = "2.0.0";

        /// <summary>
        /// Field initializers create the nested objects. A manifest built with the parameterless
        /// constructor therefore still serializes a complete tree of defaults instead of nulls.
        /// </summary>
        [JsonPropertyName("machine_type")] public SettingsMachineType MachineType { get; set; } = new SettingsMachineType();

        /// <summary>
        /// Only the JSON key machine_extern reaches the output. The C# name MachineExtern2 never
        /// appears in the file.
        /// </summary>
        [JsonPropertyName("machine_extern")] public MachineExtern MachineExtern2 { get; set; } = new MachineExtern();

        /// <summary>The machine type under the names the job and its layers use (its preview sizes, its resolution).</summary>
        [JsonIgnore] public SettingsMachineType audt => MachineType;
        /// <summary>
        /// Previews, audt and MachineType all return the same SettingsMachineType instance, not
        /// copies. A change made through any of them shows up in the serialized machine_type
        /// section. JsonIgnore keeps that one object from being written more than once.
        /// </summary>
        [JsonIgnore] public SettingsMachineType Previews => MachineType;
        #endregion

        #region constructor
        /// <summary>
        /// When this public parameterless constructor exists, System.Text.Json uses it and then
        /// sets properties. Any key missing from the JSON keeps its initializer value.
        /// </summary>
        public SettingsManifest()
        {
        }

        /// <summary>
        /// Both halves read from the same machine and profile. Neither stores a reference to them,
        /// so later edits to machine or profile do not reach a manifest that is already built.
        /// machine must be non-null, because its members are read directly.
        /// </summary>
        public SettingsManifest(Machine machine, PrintProfile profile)
        {
            Version = "2.0.0"; //Przerabianie na nowa wersje settings.ini
            MachineType = new SettingsManifest.SettingsMachineType(machine, profile);
            MachineExtern2 = new SettingsManifest.MachineExtern(machine, profile);
        }
        #endregion
        #endregion

        #region substruct
        /// <summary>
        /// Holds the screen and build-volume description. No constructor assigns version, property,
        /// max_file_version, rotate_z, the colour arrays, the three preview sizes or
        /// raster_segments_capacity, so these always keep their initializer values.
        /// </summary>
        [Serializable]
        public sealed class SettingsMachineType
        {
            #region public
            [JsonPropertyName("version")] public string version { get; set; } = "2.0.0";

            [JsonPropertyName("name")] public string name { get; set; } = string.Empty;

            /// <summary>
            /// Used only on the parameterless path. The machine constructor replaces it with
            /// machine.ZipExtension exactly as that value is, with no fallback.
            /// </summary>
            [JsonPropertyName("key_suffix")] public string key_suffix { get; set; } = "pwsz2_file";

            /// <summary>
            /// The machine constructor produces only the strings "vector" and "png".
            /// </summary>
            [JsonPropertyName("key_image_format")] public string key_image_format { get; set; } = "vector";

            /// <summary>
            /// Stays zero until the machine constructor copies the pixel count. The single
            /// child_screen entry takes its width and height from res_x and res_y.
            /// </summary>
            [JsonPropertyName("res_x")] public uint res_x { get; set; } = 0;

            [JsonPropertyName("res_y")] public uint res_y { get; set; } = 0;

            /// <summary>
            /// The machine constructor fills these two values from machine.GetPixelPitchMicrons(),
            /// calling it once for X and once for Y.
            /// </summary>
            [JsonPropertyName("xy_pixel")] public float xy_pixel { get; set; } = 0.0f;

            [JsonPropertyName("xy_pixel_y")] public float xy_pixel_y { get; set; } = 0.0f;

            [JsonPropertyName("rotate_z")] public float rotate_z { get; set; } = 0.0f;

            /// <summary>
            /// The machine constructor writes 0x10 here again, so this value never depends on the
            /// machine.
            /// </summary>
            [JsonPropertyName("max_samples")] public byte max_samples { get; set; } = 0x10;

            [JsonPropertyName("property")] public ushort property { get; set; } = 0x0077; //always 0x77

            [JsonPropertyName("print_xsize")] public float print_xsize { get; set; } = 0.0f; //printer size SizeX in mm;

            [JsonPropertyName("print_ysize")] public float print_ysize { get; set; } = 0.0f; //printer size SizeY in mm;

            [JsonPropertyName("print_zsize")] public float print_zsize { get; set; } = 0.0f; //printer size SizeZ in mm;

            [JsonPropertyName("max_file_version")] public uint max_file_version { get; set; } = 0x206; //this number seems like 0.2.6

            /// <summary>
            /// Each instance gets its own array from the initializer. Editing one manifest's
            /// colours in place does not affect another manifest.
            /// </summary>
            [JsonPropertyName("prev_back_color")] public float[] prev_back_color { get; set; } = new float[] {0.0f, 0.28f, 0.39f};

            [JsonPropertyName("prev_model_color")] public float[] prev_model_color { get; set; } = new float[] { 0.8f, 0.8f, 0.8f };

            [JsonPropertyName("prev_supports_color")] public float[] prev_supports_color { get; set; } = new float[] { 0.07f, 0.93f, 0.93f };

            [JsonPropertyName("prev_image_size")] public int[] prev_image_size { get; set; } = new int[] { 224, 168 };

            /// <summary>
            /// Empty by default, so the parameterless path writes "child_screen": []. The machine
            /// constructor always replaces it with a one-element array.
            /// </summary>
            [JsonPropertyName("child_screen")] public SettingsChildScreen[] child_screen { get; set; } = new SettingsChildScreen[] { };

            [JsonPropertyName("prev2_back_color")] public float[] prev2_back_color { get; set; } = new float[] { 0.08f, 0.11f, 0.16f };

            [JsonPropertyName("prev2_image_size")] public int[] prev2_image_size { get; set; } = new int[] { 336, 252 };

            [JsonPropertyName("raster_segments_capacity")] public uint raster_segments_capacity { get; set; } = 100000;

            /// <summary>
            /// The machine constructor writes 4 here again, whatever the machine is.
            /// </summary>
            [JsonPropertyName("raster_antialiasing")] public byte raster_antialiasing { get; set; } = 4;

            [JsonPropertyName("cloudprev_back_color")] public float[] cloudprev_back_color { get; set; } = new float[] { 0.0f, 0.28f, 0.39f };

            /// <summary>
            /// The key string is written exactly as spelled here. Changing it changes the file
            /// format that readers of this JSON must match.
            /// </summary>
            [JsonPropertyName("cloudprev_imag_size")] public int[] cloudprev_imag_size { get; set; } = new int[] { 800, 600 };

            /// <summary>Layer image width and height in pixels.</summary>
            [JsonIgnore] public uint aued => res_x;
            [JsonIgnore] public uint auee => res_y;
            /// <summary>The three preview sizes (width, height): small, medium and the cloud preview.</summary>
            [JsonIgnore] public int[] Small => prev_image_size;
            /// <summary>
            /// Small, Medium and Large return the stored arrays themselves. Assigning an element
            /// through them changes the sizes that get serialized.
            /// </summary>
            [JsonIgnore] public int[] Medium => prev2_image_size;
            [JsonIgnore] public int[] Large => cloudprev_imag_size;
            #endregion

            #region constructor
            /// <summary>
            /// Leaves every field at its initializer value, including zero resolution and an empty
            /// child_screen.
            /// </summary>
            public SettingsMachineType()
            {
            }

            /// <summary>
            /// Copies plain values out of machine and keeps no reference to it.
            /// </summary>
            public SettingsMachineType(Machine machine, PrintProfile profile)
            {
                name = machine.Name;

                key_suffix = machine.ZipExtension; // Z chituboxa to byl atrybut: preferences.FileNameExtensionZIP; //"pwsz2_file"
                
                //key_image_format = {.vector, "png"}
                if (machine.SliceFormatId == SliceFormat.PWSZ_Vector)
                    key_image_format = "vector";
                else
                    key_image_format = "png";

                //res_x
                res_x = (uint)machine.PixelsX;

                //res_y
                res_y = (uint)machine.PixelsY;

                //xy_pixel
                xy_pixel = machine.GetPixelPitchMicrons().X;

                //xy_pixel_y
                xy_pixel_y = machine.GetPixelPitchMicrons().Y;

                // By this point res_x and res_y hold PixelsX and PixelsY cast to uint. C# casts
                // are unchecked by default, so a negative count would wrap to a very large number;
                // the machine must report non-negative sizes. The image format above is "vector"
                // only when SliceFormatId equals SliceFormat.PWSZ_Vector, and "png" for every
                // other format.
                print_ysize = machine.SizeY;

                print_xsize = machine.SizeX;

                //print_zsize
                print_zsize = machine.SizeZ;

                //max_samples
                max_samples = 0x10;

                //raster_antialiasing
                raster_antialiasing = 4;

                // This must come after res_x and res_y are assigned. The single child screen
                // covers the whole image from the origin, so a 3840 x 2400 machine gives (0, 0,
                // 3840, 2400). Built any earlier, it would be (0, 0, 0, 0).
                child_screen = new SettingsChildScreen[1];
                child_screen[0] = new SettingsChildScreen(0, 0, res_x, res_y);
            }
            #endregion

            /// <summary>
            /// Scalar fields appear with their values. Array fields such as prev_image_size go
            /// through object.ToString and print as their type name, for example System.Int32[],
            /// not as their elements. rotate_z and child_screen are not part of the text.
            /// </summary>
            public override string ToString()
            {
                return $"version: {this.version}, name: {this.name}, key_suffix: {this.key_suffix}, key_image_format: {this.key_image_format}, res_x: {this.res_x}, res_y: {this.res_y}, xy_pixel: {this.xy_pixel}, xy_pixel_y: {this.xy_pixel_y}, max_samples: {this.max_samples}, property: {this.property}, print_xsize: {this.print_xsize}, print_ysize: {this.print_ysize}, print_zsize: {this.print_zsize}, max_file_version: {this.max_file_version}, prev_back_color: {this.prev_back_color}, prev_model_color: {this.prev_model_color}, prev_supports_color: {this.prev_supports_color}, prev_image_size: {this.prev_image_size}, prev2_back_color: {this.prev2_back_color}, prev2_image_size: {this.prev2_image_size}, raster_segments_capacity: {this.raster_segments_capacity}, raster_antialiasing: {this.raster_antialiasing}, cloudprev_back_color: {this.cloudprev_back_color}, cloudprev_imag_size: {this.cloudprev_imag_size}";
            }
        }
        /// <summary>
        /// A rectangle inside the layer image, given by its top-left x and y plus its width and
        /// height.
        /// </summary>
        [Serializable]
        public sealed class SettingsChildScreen
        {
            #region public
            [JsonPropertyName("x")] public int x { get; set; } = 0;

            [JsonPropertyName("y")] public int y { get; set; } = 0;

            [JsonPropertyName("width")] public uint width { get; set; } = 0;

            [JsonPropertyName("height")] public uint height { get; set; } = 0;
            #endregion

            #region constructor
            /// <summary>
            /// This is the only constructor. Its parameter names match the property names, which
            /// System.Text.Json needs so it can bind JSON values to them when deserializing a type
            /// with no parameterless constructor.
            /// </summary>
            public SettingsChildScreen(int x, int y, uint width, uint height)
            {
                this.x = x;
                this.y = y;
                this.width = width;
                this.height = height;
            }
            #endregion
        }
        /// <summary>
        /// Holds the machine's identity together with the resin list and two firmware parameter
        /// blocks.
        /// </summary>
        [Serializable]
        public sealed class MachineExtern
        {
            #region public
            [JsonPropertyName("version")] public string version { get; set; } = "2.0.0";

            [JsonPropertyName("alias")] public string alias { get; set; } = string.Empty; //Chitubox: Machine->Name

            [JsonPropertyName("picture")] public string picture { get; set; } = string.Empty; //Zdjecie drukarki: Machine->Name +.png : 'Saturn_2.png'

            [JsonPropertyName("cloud_property")] public int cloud_property { get; set; } = 0; //nie wspieramy cloud

            [JsonPropertyName("device_cn_code")] public string device_cn_code { get; set; } = String.Empty;

            /// <summary>
            /// Empty until the machine constructor adds one entry. A manifest from the
            /// parameterless path writes an empty array here and in user_resins.
            /// </summary>
            [JsonPropertyName("factory_resins")] public List<FactoryResin> factory_resins { get; set; } = new List<FactoryResin>();

            [JsonPropertyName("user_resins")] public List<UserResin> user_resins { get; set; } = new List<UserResin>();

            /// <summary>
            /// The default entry "solid" equals the default Property.name of every resin built
            /// here. On deserialization, a list present in the JSON replaces this list instead of
            /// being appended to it.
            /// </summary>
            [JsonPropertyName("active_resins")] public List<string> active_resins { get; set; } = new List<string>() { "solid" };

            [JsonPropertyName("firmware_calc_print_time")] public int firmware_calc_print_time { get; set; } = 1;

            /// <summary>
            /// No constructor here sets the contents of the two firmware blocks, so they always
            /// carry the defaults defined below.
            /// </summary>
            [JsonPropertyName("firmware_calc_print_time_paras")] public FirmwareCalcPrintTimeParas firmware_calc_print_time_paras { get; set; } = new FirmwareCalcPrintTimeParas();

            [JsonPropertyName("firmware_calc_exp_time_paras")] public FirmwareCalcExpTimeParas firmware_calc_exp_time_paras { get; set; } = new FirmwareCalcExpTimeParas();
            #endregion

            #region constructor
            public MachineExtern()
            {
            }

            /// <summary>
            /// Requires machine.Name to be non-null, because Replace is called on it.
            /// </summary>
            public MachineExtern(Machine machine, PrintProfile profile)
            {
                this.alias = machine.Name;
                // Only spaces become underscores, so "My Printer 2" gives "My_Printer_2.png". Any
                // other character passes through unchanged.
                this.picture = machine.Name.Replace(' ', '_') + ".png";
                // The lists start empty from their initializers, so after this constructor each
                // holds exactly one resin, built from the same machine and profile.
                this.factory_resins.Add(new FactoryResin(machine, profile));
                this.user_resins.Add(new UserResin(machine, profile));
            }
            #endregion
        }
        /// <summary>
        /// One resin entry. It has an identity block (property), a curing-depth block, and two
        /// blocks of exposure and lift settings. The profile constructor replaces only slicepara
        /// and slice_extpara; property and depth_penetration_curve keep their defaults.
        /// </summary>
        [Serializable]
        public sealed class FactoryResin
        {
            #region public
            [JsonPropertyName("version")] public string version { get; set; } = "4.0.0";

            [JsonPropertyName("property")] public Property property { get; set; } = new Property();

            [JsonPropertyName("depth_penetration_curve")] public DepthPenetrationCurve depth_penetration_curve { get; set; } = new DepthPenetrationCurve();

            [JsonPropertyName("slice_extpara")] public SliceExtpara slice_extpara { get; set; } = new SliceExtpara();

            [JsonPropertyName("slicepara")] public Slicepara slicepara { get; set; } = new Slicepara();
            #endregion

            public FactoryResin()
            {
            }

            /// <summary>
            /// Converts profile values with fixed divisors: /1000 for times and layer thickness,
            /// /60 for speeds. Lift distances are copied without scaling. For example, ExposureTime
            /// 2500 gives exposure_time 2.5, ZLiftSpeed 180 gives zup_speed 3, and LayerThickness
            /// 50 gives zthick 0.05.
            /// </summary>
            public FactoryResin(Machine machine, PrintProfile profile)
            {
                // The initializer runs Slicepara's field initializers first, then overwrites all
                // thirteen of its properties. None of Slicepara's own defaults survive on this
                // path.
                this.slicepara = new Slicepara()
                {
                    anti_count = 8,
                    blur_level = 0,
                    bott_layers = profile.ExposureNrOfBottomLayers,
                    bott_time = profile.ExposureTimeBottom / 1000f, //sekund
                    exposure_time = profile.ExposureTime / 1000f, //sekund
                    gray_level = 0,
                    off_time = profile.ExposureOffTimeBetweenLayers / 1000f, //sekund
                    use_indivi_layerpara = 0,
                    use_random_erode = 0,
                    zdown_speed = profile.ZLiftSpeedRetract / 60f, //mm/s
                    zthick = profile.LayerThickness / 1000f, //milimetry
                    zup_height = profile.ZLiftDistance, //milimetry
                    zup_speed = profile.ZLiftSpeed / 60f, //mm/s
                };

                // Sets all nine SliceExtpara properties. multi_state_used is 1 only when
                // TwoStageLifting compares equal to true, and 0 otherwise. bott_0 and normal_0
                // take the plain lift values, while bott_1 and normal_1 take the Fast ones.
                // normal_0 repeats the values given to slicepara's zup_height, zup_speed and
                // zdown_speed, so the two places agree for any one profile.
                this.slice_extpara = new SliceExtpara()
                {
                    version = "2.0.0",
                    max_acceleration = 2,
                    exposure_compensate = 0,
                    intelli_mode = 1,
                    separate_support_exposure_delayed = 0,
                    multi_state_used = (profile.TwoStageLifting == true) ? 1 : 0,
                    transition_layercount = profile.TransitionLayers,
                    transition_type = 0, //0: Automatic 1: fixed number of layers 2: desales coating 3 Two stage lifting only

                    multi_state_paras = new MultiStateParas()
                    {
                        bott_0 = new Bott0()
                        {
                            down_speed = profile.ZLiftSpeedRetractBottom / 60f, //mm/s
                            height = profile.ZLiftDistanceBottom, //mm
                            up_speed = profile.ZLiftSpeedBottom / 60f, //mm/s
                        },
                        bott_1 = new Bott1()
                        {
                            down_speed = profile.ZLiftSpeedRetractFastBottom / 60f, //mm/s
                            height = profile.ZLiftDistanceFastBottom, //mm
                            up_speed = profile.ZLiftSpeedFastBottom / 60f, //mm/s
                        },
                        normal_0 = new Normal0()
                        {
                            down_speed = profile.ZLiftSpeedRetract / 60f, //mm/s
                            height = profile.ZLiftDistance, //mm
                            up_speed = profile.ZLiftSpeed / 60f, //mm/s
                        },
                        normal_1 = new Normal1()
                        {
                            down_speed = profile.ZLiftSpeedRetractFast / 60f, //mm/s
                            height = profile.ZLiftDistanceFast, //mm
                            up_speed = profile.ZLiftSpeedFast / 60f, //mm/s
                        }
                    }
                };
            }
        }
        /// <summary>
        /// The same set of blocks as FactoryResin, in a separate class.
        /// </summary>
        [Serializable]
        public sealed class UserResin
        {
            #region public
            [JsonPropertyName("version")] public string version { get; set; } = "4.0.0";

            [JsonPropertyName("property")] public Property property { get; set; } = new Property();

            [JsonPropertyName("depth_penetration_curve")] public DepthPenetrationCurve depth_penetration_curve { get; set; } = new DepthPenetrationCurve();

            [JsonPropertyName("slice_extpara")] public SliceExtpara slice_extpara { get; set; } = new SliceExtpara();

            [JsonPropertyName("slicepara")] public Slicepara slicepara { get; set; } = new Slicepara();
            #endregion

            #region constructor
            public UserResin()
            {
            }
            /// <summary>
            /// Builds exactly the same values as the FactoryResin constructor, so the two resin
            /// entries made by MachineExtern match field for field. Editing only one of the two
            /// constructors makes the entries differ.
            /// </summary>
            public UserResin(Machine machine, PrintProfile profile)
            {
                this.slicepara = new Slicepara()
                {
                    anti_count = 8,
                    blur_level = 0,
                    bott_layers = profile.ExposureNrOfBottomLayers,
                    bott_time = profile.ExposureTimeBottom / 1000f, //sekund
                    exposure_time = profile.ExposureTime / 1000f, //sekund
                    gray_level = 0,
                    off_time = profile.ExposureOffTimeBetweenLayers / 1000f, //sekund
                    use_indivi_layerpara = 0,
                    use_random_erode = 0,
                    zdown_speed = profile.ZLiftSpeedRetract / 60f, //mm/s
                    zthick = profile.LayerThickness / 1000f, //milimetry
                    zup_height = profile.ZLiftDistance, //milimetry
                    zup_speed = profile.ZLiftSpeed / 60f, //mm/s
                };

                this.slice_extpara = new SliceExtpara()
                {
                    version = "2.0.0",
                    max_acceleration = 2,
                    exposure_compensate = 0,
                    intelli_mode = 1,
                    separate_support_exposure_delayed = 0,
                    multi_state_used = (profile.TwoStageLifting == true) ? 1 : 0,
                    transition_layercount = profile.TransitionLayers,
                    transition_type = 0, //0: Automatic 1: fixed number of layers 2: desales coating 3 Two stage lifting only

                    multi_state_paras = new MultiStateParas()
                    {
                        bott_0 = new Bott0()
                        {
                            down_speed = profile.ZLiftSpeedRetractBottom / 60f, //mm/s
                            height = profile.ZLiftDistanceBottom, //mm
                            up_speed = profile.ZLiftSpeedBottom / 60f, //mm/s
                        },
                        bott_1 = new Bott1()
                        {
                            down_speed = profile.ZLiftSpeedRetractFastBottom / 60f, //mm/s
                            height = profile.ZLiftDistanceFastBottom, //mm
                            up_speed = profile.ZLiftSpeedFastBottom / 60f, //mm/s
                        },
                        normal_0 = new Normal0()
                        {
                            down_speed = profile.ZLiftSpeedRetract / 60f, //mm/s
                            height = profile.ZLiftDistance, //mm
                            up_speed = profile.ZLiftSpeed / 60f, //mm/s
                        },
                        normal_1 = new Normal1()
                        {
                            down_speed = profile.ZLiftSpeedRetractFast / 60f, //mm/s
                            height = profile.ZLiftDistanceFast, //mm
                            up_speed = profile.ZLiftSpeedFast / 60f, //mm/s
                        }
                    }
                };
            }
            #endregion
        }

        /// <summary>
        /// These defaults remain only when a Slicepara is created outside the profile constructors:
        /// through FactoryResin(), UserResin(), or deserialization of a block that omits keys.
        /// </summary>
        [Serializable]
        public sealed class Slicepara
        {
            #region public
            [JsonPropertyName("anti_count")] public int anti_count { get; set; } = 8;

            [JsonPropertyName("blur_level")] public int blur_level { get; set; } = 0;

            [JsonPropertyName("bott_layers")] public int bott_layers { get; set; } = 5;

            [JsonPropertyName("bott_time")] public double bott_time { get; set; } = 25; //sekund

            [JsonPropertyName("exposure_time")] public double exposure_time { get; set; } = 1.8; //sekund

            [JsonPropertyName("gray_level")] public int gray_level { get; set; } = 0;

            [JsonPropertyName("off_time")] public double off_time { get; set; } = 0.5; //sekund

            [JsonPropertyName("use_indivi_layerpara")] public int use_indivi_layerpara { get; set; } = 0;

            [JsonPropertyName("use_random_erode")] public int use_random_erode { get; set; } = 0;

            [JsonPropertyName("zdown_speed")] public double zdown_speed { get; set; } = 6; //mm/s

            [JsonPropertyName("zthick")] public double zthick { get; set; } = 0.05f; //milimetry

            [JsonPropertyName("zup_height")] public double zup_height { get; set; } = 8; //milimetry

            [JsonPropertyName("zup_speed")] public double zup_speed { get; set; } = 6; //mm/s
            #endregion
        }
        [Serializable]
        public sealed class SliceExtpara
        {
            #region public
            [JsonPropertyName("version")] public string version { get; set; } = "2.0.0";

            [JsonPropertyName("multi_state_used")] public int multi_state_used { get; set; } = 0;

            [JsonPropertyName("transition_layercount")] public int transition_layercount { get; set; } = 10;

            [JsonPropertyName("transition_type")] public int transition_type { get; set; } = 0;

            /// <summary>
            /// Defaults for all four stages come from the field initializers of the stage classes
            /// below.
            /// </summary>
            [JsonPropertyName("multi_state_paras")] public MultiStateParas multi_state_paras { get; set; } = new MultiStateParas();

            [JsonPropertyName("exposure_compensate")] public double exposure_compensate { get; set; } = 0;

            [JsonPropertyName("intelli_mode")] public int intelli_mode { get; set; } = 1;

            [JsonPropertyName("max_acceleration")] public double max_acceleration { get; set; } = 2;

            [JsonPropertyName("separate_support_exposure_delayed")] public double separate_support_exposure_delayed { get; set; } = 0;
            #endregion
        }
        /// <summary>
        /// Four stage blocks with identical fields. Each is its own class, which lets each stage
        /// carry different default values.
        /// </summary>
        [Serializable]
        public sealed class MultiStateParas
        {
            #region public
            [JsonPropertyName("bott_0")] public Bott0 bott_0 { get; set; } = new Bott0();

            [JsonPropertyName("bott_1")] public Bott1 bott_1 { get; set; } = new Bott1();

            [JsonPropertyName("normal_0")] public Normal0 normal_0 { get; set; } = new Normal0();

            [JsonPropertyName("normal_1")] public Normal1 normal_1 { get; set; } = new Normal1();
            #endregion
        }
        /// <summary>
        /// Bott0, Bott1, Normal0 and Normal1 differ only in their default numbers. The profile
        /// constructors overwrite all three fields of every stage.
        /// </summary>
        [Serializable]
        public sealed class Bott0
        {
            #region public
            [JsonPropertyName("down_speed")] public double down_speed { get; set; } = 3; //mm/s

            [JsonPropertyName("height")] public double height { get; set; } = 5; //mm

            [JsonPropertyName("up_speed")] public double up_speed { get; set; } = 2; //mm/s
            #endregion
        }
        [Serializable]
        public sealed class Bott1
        {
            #region public
            [JsonPropertyName("down_speed")] public double down_speed { get; set; } = 4; //mm/s

            [JsonPropertyName("height")] public double height { get; set; } = 3; //mm

            [JsonPropertyName("up_speed")] public double up_speed { get; set; } = 3; //mm/s
            #endregion
        }
        [Serializable]
        public sealed class Normal0
        {
            #region public
            [JsonPropertyName("down_speed")] public double down_speed { get; set; } = 2; //mm/s

            [JsonPropertyName("height")] public double height { get; set; } = 3; //mm

            [JsonPropertyName("up_speed")] public double up_speed { get; set; } = 2; //mm/s
            #endregion
        }
        [Serializable]
        public sealed class Normal1
        {
            #region public
            [JsonPropertyName("down_speed")] public double down_speed { get; set; } = 6; //mm/s

            [JsonPropertyName("height")] public double height { get; set; } = 5; //mm

            [JsonPropertyName("up_speed")] public double up_speed { get; set; } = 6; //mm/s
            #endregion
        }

        /// <summary>
        /// No constructor in this code reads the profile into this block, so every resin written
        /// here carries these values.
        /// </summary>
        [Serializable]
        public sealed class DepthPenetrationCurve
        {
            #region public
            [JsonPropertyName("zthick_min")] public double zthick_min { get; set; } = 0.01f;

            [JsonPropertyName("zthick_max")] public double zthick_max { get; set; } = 0.2;

            [JsonPropertyName("light_intensity")] public double light_intensity { get; set; } = 9000;

            [JsonPropertyName("safety_coefficient")] public double safety_coefficient { get; set; } = 1.6;

            [JsonPropertyName("current_tempcurve_selector")] public int current_tempcurve_selector { get; set; } = 0;

            /// <summary>
            /// Five entries, serialized in list order, which is not sorted by temperature. On
            /// deserialization the whole list is replaced, not merged.
            /// </summary>
            [JsonPropertyName("temperature_coefficients")] public List<TemperatureCoefficient> temperature_coefficients { get; set; } = new List<TemperatureCoefficient>() {
                new TemperatureCoefficient(){temperature = 25, x_coefficient = 197, y_compensation = 1803},
                new TemperatureCoefficient(){temperature = 10, x_coefficient = 184, y_compensation = 1675},
                new TemperatureCoefficient(){temperature = 55, x_coefficient = 166, y_compensation = 1474},
                new TemperatureCoefficient(){temperature = 35, x_coefficient = 161, y_compensation = 1417},
                new TemperatureCoefficient(){temperature = 45, x_coefficient = 167, y_compensation = 1480},
            };
            #endregion
        }
        /// <summary>
        /// One temperature with its two coefficients. It is built by the parameterless constructor
        /// plus an object initializer, as in the list above.
        /// </summary>
        [Serializable]
        public sealed class TemperatureCoefficient
        {
            #region public
            [JsonPropertyName("temperature")] public double temperature { get; set; } = 0;

            [JsonPropertyName("x_coefficient")] public double x_coefficient { get; set; } = 0;

            [JsonPropertyName("y_compensation")] public double y_compensation { get; set; } = 0;

            #endregion
        }
        /// <summary>
        /// Firmware motion parameters. The JSON keys are upper case, exactly as in the attributes.
        /// No code here assigns these values, so every path writes these defaults.
        /// </summary>
        [Serializable]
        public sealed class FirmwareCalcPrintTimeParas
        {
            [JsonPropertyName("version")] public string version { get; set; } = "4.0.0";

            /// <summary>
            /// Several of these lists hold four entries each, and the file keeps that length as
            /// written.
            /// </summary>
            [JsonPropertyName("MACHINE_AXIS_STEPS_PER_UNIT")] public List<double> MACHINE_AXIS_STEPS_PER_UNIT { get; set; } = new List<double>() {100.0,100.0,3200.0, 94.0};

            [JsonPropertyName("MACHINE_BLOCK_BUFFER_SIZE")] public int MACHINE_BLOCK_BUFFER_SIZE { get; set; } = 0x20;

            [JsonPropertyName("MACHINE_DEFAULT_ACCELERATION")] public double MACHINE_DEFAULT_ACCELERATION { get; set; } = 1000f;

            [JsonPropertyName("MACHINE_DEFAULT_MINSEGMENTTIME")] public int MACHINE_DEFAULT_MINSEGMENTTIME { get; set; } = 20000;

            [JsonPropertyName("MACHINE_DEFAULT_XYJERK")] public double MACHINE_DEFAULT_XYJERK { get; set; } = 20f;

            [JsonPropertyName("MACHINE_DEFAULT_ZJERK")] public double MACHINE_DEFAULT_ZJERK { get; set; } = 0.2;

            [JsonPropertyName("MACHINE_GENERATE_FRAME_TIME")] public double MACHINE_GENERATE_FRAME_TIME { get; set; } = 450.0f;

            [JsonPropertyName("MACHINE_MAX_ACCELERATION")] public List<int> MACHINE_MAX_ACCELERATION { get; set; } = new List<int>() { 1000, 1000, 160, 1000 };

            [JsonPropertyName("MACHINE_MAX_FEEDRATE")] public List <double> MACHINE_MAX_FEEDRATE { get; set; } = new List<double>() { 200.0, 200.0, 20.0, 45.0 };

            [JsonPropertyName("MACHINE_MAX_STEP_FREQUENCY")] public int MACHINE_MAX_STEP_FREQUENCY { get; set; } = 0x3e800;

            [JsonPropertyName("MACHINE_MINIMUM_PLANNER_SPEED")] public double MACHINE_MINIMUM_PLANNER_SPEED { get; set; } = 0.05;

            [JsonPropertyName("MACHINE_NOR_LAYER_DOWN_HEIGHT_DIV")] public double MACHINE_NOR_LAYER_DOWN_HEIGHT_DIV { get; set; } = 0.25f;
            [JsonPropertyName("MACHINE_NOR_LAYER_DOWN_SPEED_DIV")] public double MACHINE_NOR_LAYER_DOWN_SPEED_DIV { get; set; } = 0.5f;
            [JsonPropertyName("MACHINE_NOR_LAYER_UP_HEIGHT_DIV")] public double MACHINE_NOR_LAYER_UP_HEIGHT_DIV { get; set; } = 0.25f;
            [JsonPropertyName("MACHINE_NOR_LAYER_UP_SPEED_DIV")] public double MACHINE_NOR_LAYER_UP_SPEED_DIV { get; set; } = 0.5f;

            [JsonPropertyName("MACHINE_STEP_MUL")] public int MACHINE_STEP_MUL { get; set; } = 1;

            [JsonPropertyName("MACHINE_TIME_COMPENSATE")] public double MACHINE_TIME_COMPENSATE { get; set; } = 0;
            [JsonPropertyName("MACHINE_TIM_PRES")] public double MACHINE_TIM_PRES { get; set; } = 30.0f;
            [JsonPropertyName("MACHINE_TIM_RCC_CLK")] public double MACHINE_TIM_RCC_CLK { get; set; } = 60.0f;

            [JsonPropertyName("FUNCTION")] public int FUNCTION { get; set; } = 1;

            [JsonPropertyName("MACHINE_MODE_ACCELERATION")] public List<int> MACHINE_MODE_ACCELERATION { get; set; } = new List<int>() { 0, 0, 0, 0};

            [JsonPropertyName("LAYER_COMPENSATE")] public List<int> LAYER_COMPENSATE { get; set; } = new List<int>() { 0, 0, 0, 0 };

            [JsonPropertyName("HEIGHT_COMPENSATE")] public List<int> HEIGHT_COMPENSATE { get; set; } = new List<int>() { 0, 0, 0, 0 };

            [JsonPropertyName("TIMES_COMPENSATE")] public List<int> TIMES_COMPENSATE { get; set; } = new List<int>() { 0, 0, 0, 0 };
        }
        /// <summary>
        /// Every path in this code writes these defaults unchanged. precision_range_branch and
        /// precision_coeff_value each hold three entries.
        /// </summary>
        [Serializable]
        public sealed class FirmwareCalcExpTimeParas
        {
            [JsonPropertyName("energy_coeff")] public double energy_coeff { get; set; } = 0;

            [JsonPropertyName("machine_exposure_ton")] public double machine_exposure_ton { get; set; } = 0.4;

            [JsonPropertyName("precision_range_branch")] public List<double> precision_range_branch { get; set; } = new List<double>() { 0f, 5f, 25f };

            [JsonPropertyName("precision_per_volume")] public double precision_per_volume { get; set; } = 5.0;

            [JsonPropertyName("precision_coeff_value")] public List<double> precision_coeff_value { get; set; } = new List<double>() { 0.024f, 0.01f, -0.2f };
        }
        /// <summary>
        /// Each resin gets its own Property instance from its field initializer. Changing one
        /// resin's name or price therefore leaves the other resin untouched.
        /// </summary>
        [Serializable]
        public sealed class Property
        {
            [JsonPropertyName("version")] public string version { get; set; } = "2.0.0";

            [JsonPropertyName("code")] public string code { get; set; } = "T-ToComPa-004"; //Resin code

            [JsonPropertyName("currency")] public string currency { get; set; } = "RMB"; //resin currency

            [JsonPropertyName("name")] public string name { get; set; } = "solid"; //resin name

            [JsonPropertyName("price")] public double price { get; set; } = 220.0; //resin per 1kg price

            [JsonPropertyName("type")] public string type { get; set; } = "Normal"; //"Normal/Engineering/Water-Washable/Biocompatible"

            [JsonPropertyName("volume")] public double volume { get; set; } = 1000; //resin volume

            [JsonPropertyName("subfunc_code")] public int subfunc_code { get; set; } = 0;

            [JsonPropertyName("density")] public double density { get; set; } = 1.2; //resin density

            [JsonPropertyName("target_temperature")] public double target_temperature { get; set; } = 25; //suggested resin temperature
        }
        #endregion

        /// <summary>
        /// MachineType prints through its own ToString override. MachineExtern has no override, so
        /// machine_extern prints as the type name rather than its contents.
        /// </summary>
        public override string ToString()
        {
            return $"version: {this.Version}, machine_type: {this.MachineType}, machine_extern: {this.MachineExtern2}";
        }
    }
}
