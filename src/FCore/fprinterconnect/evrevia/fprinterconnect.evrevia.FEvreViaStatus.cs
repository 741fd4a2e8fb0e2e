/*
 * Status record that adds serial, id, software version, free space, STL flag, selected model,
 * status text and progress to FDeviceStatus. ToString builds a multi-line text report from these
 * values and the inherited last update time.
 */
using System;
using FCore.fmath;

namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaStatus : FDeviceStatus {
    public Boolean enable_stl { get; set; }
    public Int64 free_space { get; set; }
    public String id { get; set; }
    public Int32 progress { get; set; }
    public String selected_model_name { get; set; }
    public String serial { get; set; }
    public String software_version { get; set; }
    public String status { get; set; }

    public override String ToString() {
        var result = "LastUpdate: " + lastUpdate + Environment.NewLine;
        result = result + "Serial: " + serial + Environment.NewLine;
        result = result + "Id: " + id + Environment.NewLine;
        result = result + "SoftwareVersion: " + software_version + Environment.NewLine;
        result = result + "Free-Space: " + free_space + Environment.NewLine;
        result = result + "EnableStl: " + enable_stl + Environment.NewLine + Environment.NewLine + Environment.NewLine;
        // The current time is written with SetEnglishFormat and set off from the fields above by
        // blank lines. The model name passes through ToStringOrEmpty.
        result += DateTime.Now.SetEnglishFormat() + Environment.NewLine;
        result = result + "Model: " + GeometryExtensions.ToStringOrEmpty(selected_model_name) + Environment.NewLine;
        result = result + "Status: " + status + Environment.NewLine;
        result = result + "Progress: " + progress + Environment.NewLine;
        return result;
    }
}
