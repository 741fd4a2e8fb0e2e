using System;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

// Slicing and printers (issues 8 and 10), leads: EvreVia's layer-height check of SLC files.
[Collection(nameof(PrinterJobTests))]
public class JobPathLeadJobTests
{
    [Fact]
    public async System.Threading.Tasks.Task EvreViaSendsAnSlcFileWithoutASamplingTableWhoseLayersMatchTheProfile()
    {
        // Two 0.05 mm layers (z 0.05 and 0.1) and no sampling table: the check reads the layer height from the layers' z.
        using var printer = new EvreViaPrinterStandIn(PrinterJobTests.FreeTcpPort(), PrinterJobTests.FreeTcpPort());
        printer.Start();
        string job = PrinterJobTests.JobFile("cube" + EncodedStringTable.LookupString(-2032505003), 0);
        using (var w = new BinaryWriter(File.Create(job)))
        {
            w.Write(System.Text.Encoding.ASCII.GetBytes("-SLCVER 2.0\r\n"));
            w.Write((byte)26);
            w.Write(new byte[256]);
            w.Write((byte)0);
            foreach (float z in new[] { 0.05f, 0.1f }) { w.Write(z); w.Write(0u); }
            w.Write(0.1f);
            w.Write(uint.MaxValue);
        }
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.EvreVia);
            Assert.True((await client.ConnectAsync("127.0.0.1:" + printer.Port + "/")).IsSuccess());
            // Profile 1 is "Standard 50um".
            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, "1");

            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.Equal("register " + Path.GetFileName(job) + " (" + new FileInfo(job).Length + " bytes) in profile 1", printer.Received.Last());
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }
}
