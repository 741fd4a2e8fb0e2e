/*
 * Writes print settings to a stream as key=value text lines: layer thickness, bottom-layer and
 * exposure settings, lift values, five custom values, XY compensation, the count and ids of loaded
 * models and parts, and total volume.
 */
using FCore.pelleria;
using FCore.objects;
using System.Globalization;
using System.IO;
using System.Linq;

class PrintProfileWriter
{
    public void WriteProfile(Stream fsstream, PrintProfile pp, Machine m)
    {
        // Disposing the writer also closes fsstream, so the caller cannot write to the stream
        // afterwards.
        using (StreamWriter writer = new StreamWriter(fsstream))
        {
            // Layer thickness is divided by 1000, so 50 becomes 0.05, and is written with the
            // invariant culture so the separator is a dot.
            double pixelsize = pp.LayerThickness / 1000.0;
            writer.WriteLine("zpixelsize=" + pixelsize.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // These three values are concatenated without an explicit culture, unlike the lines
            // that follow.
            writer.WriteLine("LayersBottomNumber=" + pp.ExposureNrOfBottomLayers);
            writer.WriteLine("LayersBottomExposureTime=" + pp.ExposureTimeBottom);
            writer.WriteLine("LayersNomalExposureTime=" + pp.ExposureTime);
            float f;
            writer.WriteLine("LayersLiftupSpace=" + pp.ZLiftDistance.ToString(CultureInfo.InvariantCulture.NumberFormat));
            writer.WriteLine("LayersLiftupSpeed=" + pp.ZLiftSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.ZLiftSpeedRetract;
            writer.WriteLine("LayerLiftdownSpeed=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.CustomSetting1;
            writer.WriteLine("customProperty1=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.CustomSetting2;
            writer.WriteLine("customProperty2=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.CustomSetting3;
            writer.WriteLine("customProperty3=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.CustomSetting4;
            writer.WriteLine("customProperty4=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            f = pp.CustomSetting5;
            writer.WriteLine("customProperty5=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
            // XY compensation comes from AppSettings.GetPrintProfile(), not from the pp argument.
            f = AppSettings.GetPrintProfile().XYCompensation;
            writer.WriteLine("xypixelsize=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));

            writer.WriteLine("model_count=" + AppSettings.LoadedModels.Count(item => item.GetMode() == ItemKind3.Model || item.GetMode() == ItemKind3.Part));

            string content = string.Empty;
            foreach (var stl in AppSettings.LoadedModels.Where(item => item.GetMode() == ItemKind3.Model || item.GetMode() == ItemKind3.Part).ToList())
            {
                // Each id is followed by \n, so ids 3 and 8 produce "obj_id=3\n8\n" before
                // WriteLine adds its own line break.
                content += (stl.Id + "\n");
            }
            writer.WriteLine("obj_id=" + content);
            // Totals are recomputed before the volume is read, then the volume is divided by 1000
            // and written as bedsize.
            AppSettings.ComputeModelTotals();
            f = AppSettings.GetTotalVolume() / 1000f;
            writer.WriteLine("bedsize=" + f.ToString(CultureInfo.InvariantCulture.NumberFormat));
        }
    }
}
