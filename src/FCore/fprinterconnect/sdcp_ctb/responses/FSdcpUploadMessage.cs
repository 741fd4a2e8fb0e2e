/*
 * Pairs a string field with a message typed as object, so readers must check the message's runtime
 * type before use.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpUploadMessage
    {
        private string _field;
        public string field { get { return _field; } set { _field = value; } }
        private object _message;
        public object message { get { return _message; } set { _message = value; } }
    }
}
