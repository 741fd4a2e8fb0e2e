/*
 * Holds a video reply: an integer Ack value and a video URL string, which is null until set.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpVideoResponse
    {
        private int _Ack;
        public int Ack { get { return _Ack; } set { _Ack = value; } }
        private string _VideoUrl;
        public string VideoUrl { get { return _VideoUrl; } set { _VideoUrl = value; } }
    }
}
