/*
 * Wraps a single integer error code, which is zero until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpErrorResponseDataInner
    {
        private int _ErrorCode;
        public int ErrorCode { get { return _ErrorCode; } set { _ErrorCode = value; } }
    }
}
