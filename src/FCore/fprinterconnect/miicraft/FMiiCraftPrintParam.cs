/*
 * Holds one set of print parameters as private fields, each behind a public property whose getter
 * and setter pass the value through unchanged, so any caller can read or overwrite any member in
 * any order.
 */
using FCore;
using OpenTK;
using SkiaSharp;

namespace FCore.fprinterconnect.miicraft;

class FMiiCraftPrintParam
{
    int resin_total_num_;
    /// <summary>
    /// The two thickness members are the only double members; every other one is int, so fractional
    /// values are kept only here. Until set, they read 0.0.
    /// </summary>
    double real_thickness_;
    double work_thickness_;
    int speed_;
    int pwr_ratio_;
    int estimate_time_;
    int total_running_time_;
    int proj_running_time_;
    int resin_;
    int total_resin_;
    int cartridge_calb_;
    int zbottom_calb_;
    int front_focus_calb_;
    int rear_focus_calb_;
    int focus_micro_step_;

    /// <summary>
    /// None of the setters check range or sign, so negative or zero values are stored exactly as
    /// given.
    /// </summary>
    public int resin_total_num { get { return resin_total_num_; } set { resin_total_num_ = value; } }
    public double real_thickness { get { return real_thickness_; } set { real_thickness_ = value; } }
    public double work_thickness { get { return work_thickness_; } set { work_thickness_ = value; } }
    public int speed { get { return speed_; } set { speed_ = value; } }
    public int pwr_ratio { get { return pwr_ratio_; } set { pwr_ratio_ = value; } }
    public int estimate_time { get { return estimate_time_; } set { estimate_time_ = value; } }
    public int total_running_time { get { return total_running_time_; } set { total_running_time_ = value; } }
    public int proj_running_time { get { return proj_running_time_; } set { proj_running_time_ = value; } }
    public int resin { get { return resin_; } set { resin_ = value; } }
    public int total_resin { get { return total_resin_; } set { total_resin_ = value; } }
    public int cartridge_calb { get { return cartridge_calb_; } set { cartridge_calb_ = value; } }
    public int zbottom_calb { get { return zbottom_calb_; } set { zbottom_calb_ = value; } }
    public int front_focus_calb { get { return front_focus_calb_; } set { front_focus_calb_ = value; } }
    public int rear_focus_calb { get { return rear_focus_calb_; } set { rear_focus_calb_ = value; } }
    public int focus_micro_step { get { return focus_micro_step_; } set { focus_micro_step_ = value; } }
}
