/*
 * Holds one FMiiCraftPrint value behind a pass-through get and set property.
 */
using FCore;
using OpenTK;
using SkiaSharp;

namespace FCore.fprinterconnect.miicraft;

class FMiiCraftStatus
{
    FMiiCraftPrint print_;

    public FMiiCraftPrint print { get { return print_; } set { print_ = value; } }

}
