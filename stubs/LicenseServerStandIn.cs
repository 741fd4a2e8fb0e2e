// Stand-in for the vendor's licence server (the JSONHandler the program's LicenseClient posts to,
// which cannot be had here). It ALWAYS REFUSES: every request (activation with a key, industrial
// activation, lease renewal, logout) is answered with a CachedDocument of kind
// LicenseStatus.LicenseNotFoundOnServer and no licence text, in the form LicenseClient.SendRequest
// reads it (the document's binary form, encrypted as the client decrypts it). It never hands out a
// licence, a lease or an expiry date, so every licence, trial and expiry check stays in force.
// It listens on 127.0.0.1 (any path, POST); LicenseClient and its scene-layer twin LicenseManager are
// pointed at it by the setting RESINPREP_LICENSE_URL. The encryption is passed in by whoever starts it
// (the program's own: body => Crypto.EncryptBytes(body, label) for LicenseClient,
// body => Cipher.Encrypt(body, ColorPalette.GetDownloadFolder()) for LicenseManager), so this file
// does not depend on it; without one the reply goes out unencrypted, which the client also takes as
// a failure. Received notes each request (size, the query with product and customer id).
using System;
using System.IO;
using System.Net;

internal sealed class LicenseServerStandIn : LoopbackHttpStandIn
{
    private readonly Func<byte[], byte[]> encrypt;

    public LicenseServerStandIn(int port, Func<byte[], byte[]> encrypt = null) : base(port)
    {
        this.encrypt = encrypt ?? (b => b);
        MapText("POST", new[] { string.Empty }, true, Refuse);
    }

    /// <summary>The status every request is answered with.</summary>
    public const LicenseStatus Answer = LicenseStatus.LicenseNotFoundOnServer;

    private void Refuse(HttpListenerContext context, string[] values, byte[] body)
    {
        CachedDocument reply = new CachedDocument(Answer, 0);
        reply.SetLabel("refused by the licence server stand-in");
        byte[] bytes;
        using (MemoryStream memory = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(memory))
        {
            reply.WriteTo(writer);
            writer.Flush();
            bytes = memory.ToArray();
        }
        Note("request " + context.Request.RawUrl + " (" + body.Length + " bytes) -> refused: " + Answer);
        Reply(context, 200, "application/octet-stream", encrypt(bytes));
    }
}
