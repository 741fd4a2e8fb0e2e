/*
 * Carries a command's Id, Data payload and Topic as settable properties; the class itself neither
 * fills nor checks any of them.
 */
using FCore;
using OpenTK;
using SkiaSharp;

namespace FCore.fprinterconnect.sdcp_ctb;

class FSdcpCommand
{
    string Id_;
    FSdcpCommandData Data_;
    string Topic_;

    public string Id { get { return Id_; } set { Id_ = value; } }
    public FSdcpCommandData Data { get { return Data_; } set { Data_ = value; } }
  
    public string Topic { get { return Topic_; } set { Topic_ = value; } }
}
