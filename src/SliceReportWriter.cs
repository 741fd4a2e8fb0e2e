/*
 * Writes a plain-text report for a finished slice job to the given stream, line by line through
 * one StreamWriter. It gives a header with the slice count, resolution figures derived from the
 * machine, its build size, the current user and profile name, and the preview image size. Then
 * comes one line per slice with its white pixel count, followed by a final total. All label text
 * comes from the string table; only numbers, names and file names are taken from the arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using FCore.pelleria;
using FCore.slicer;

internal sealed class SliceReportWriter
{
    public void WriteReport(Stream stream, PrintProfile profile, Machine machine, SliceJob job)
    {
        // Disposing the writer at the end flushes it and also closes the caller's stream, so the
        // stream cannot be written to afterwards.
        using (StreamWriter streamWriter = new StreamWriter(stream))
        {
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606943));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606927));
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606947));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606865) + job.AmountOfSlices);
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606853));
            // Pixels per unit of build size along each axis and, from them, the size of one pixel;
            // e.g. 1920 pixels over a size of 96 give 20 per unit and a pitch of 0.05.
            float num = machine.PixelsX / machine.SizeX;
            float num2 = machine.PixelsY / machine.SizeY;
            float num3 = 1f / num;
            float num4 = 1f / num2;
            // Layer thickness is scaled down by 1000 for the report, so a thickness of 50 is
            // written as 0.05.
            double num5 = profile.LayerThickness / 1000.0;
            string text = EncodedStringTable.LookupString(-2032606896);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606816) + num.ToString(EncodedStringTable.LookupString(-2032500854)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606847) + num2.ToString(EncodedStringTable.LookupString(-2032500854)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606816) + num3.ToString(EncodedStringTable.LookupString(-2032654084)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606847) + num4.ToString(EncodedStringTable.LookupString(-2032654084)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606750) + machine.PixelsX);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606781) + machine.PixelsY);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607172) + num5.ToString(EncodedStringTable.LookupString(-2032654084)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607203) + text);
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607106));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607140) + machine.SizeX.ToString(EncodedStringTable.LookupString(-2032503058)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607043) + machine.SizeY.ToString(EncodedStringTable.LookupString(-2032503058)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607074) + machine.SizeZ.ToString(EncodedStringTable.LookupString(-2032503058)));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032606977));
            // Reading the Windows identity can throw, for example on a platform without Windows
            // identities; a table fallback line is written instead so the report still completes.
            try
            {
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032607018) + WindowsIdentity.GetCurrent().Name);
            }
            catch (Exception)
            {
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623817));
            }
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623762) + profile.PName);
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623793));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623777));
            // Preview size comes from the first export file of the PreviewPng type; without one,
            // two fixed fallback lines keep the report's shape.
            MachineExportFile machineExportFile = machine.exportfiles.FirstOrDefault((MachineExportFile x) => x.FTypeId == MachineExportFileType.PreviewPng);
            if (machineExportFile != null)
            {
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623682) + machineExportFile.FPreviewWidth);
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623740) + machineExportFile.FPreviewHeight);
            }
            else
            {
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623726));
                streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623628));
            }
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032623650));
            // Per-slice counts are summed into a long in the order the job lists its slices, and
            // that total closes the report.
            long num6 = 0L;
            foreach (Slice slice in job.Slices)
            {
                streamWriter.WriteLine(slice.filename + EncodedStringTable.LookupString(-2032624088) + slice.white_pixel_count);
                num6 += slice.white_pixel_count;
            }
            streamWriter.WriteLine(string.Empty);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032624094));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032624121) + num6);
        }
    }
}
