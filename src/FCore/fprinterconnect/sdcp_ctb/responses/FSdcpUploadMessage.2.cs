/*
 * One entry in an upload reply's messages: a field name paired with a payload of any type.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpUploadMessage
    {
        public string field { get; set; }
        public object? message { get; set; }
    }
}
