/*
 * Base status fields: layer progress, time estimate and current file, with lastUpdate set when the
 * object is created.
 */
using System;

namespace FCore.fprinterconnect;

internal class FDeviceStatus {
    public Int32 CurrentLayer = 0;
    public DateTime lastUpdate = DateTime.Now;
    public String TimeEstimate = String.Empty;
    public Int32 TotalLayers = 0;
    public String CurrentFile = String.Empty;
}
