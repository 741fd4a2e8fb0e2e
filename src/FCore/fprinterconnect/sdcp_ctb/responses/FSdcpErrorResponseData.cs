/*
 * Holds an error reply: a nested object carrying the error code, plus a mainboard ID string and an
 * integer timestamp. Each value is null or zero until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpErrorResponseData
    {
        private FSdcpErrorResponseDataInner _Data;
        public FSdcpErrorResponseDataInner Data { get { return _Data; } set { _Data = value; } }
        private string _MainBoardID;
        public string MainBoardID { get { return _MainBoardID; } set { _MainBoardID = value; } }
        private int _TimeStamp;
        public int TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }
    }
}
