/*
 * Holds an upload reply: a string code, a success flag and a list of field and message entries.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpUploadReponse
    {
        private string _code;
        public string code { get { return _code; } set { _code = value; } }

        /// <summary>
        /// The list has no initializer, so it is null unless assigned. Check it before iterating.
        /// </summary>
        private List<FSdcpUploadMessage> _messages;
        public List<FSdcpUploadMessage> messages { get { return _messages; } set { _messages = value; } }
        private bool _success;
        public bool success { get { return _success; } set { _success = value; } }
    }
}
