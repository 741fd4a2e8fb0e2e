/*
 * Holds an SDCP error reply: its Id, Topic and typed Data payload.
 */
namespace FCore.fprinterconnect.sdcp_ctb.responses
{

    class FSdcpErrorResponse
    {
        public string Id { get; set; }
        public string Topic { get; set; }
        public FSdcpErrorResponseData Data { get; set; }
    }
}
