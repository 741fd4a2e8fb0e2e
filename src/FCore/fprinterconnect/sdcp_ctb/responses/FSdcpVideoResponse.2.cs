/*
 * Video reply holding an integer Ack and a video URL string.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{
    class FSdcpVideoResponse
    {
        public int Ack { get; set; }
        public string VideoUrl { get; set; }
    }
}
