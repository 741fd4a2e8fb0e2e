/*
 * Profile entry that holds only a numeric id and a name.
 */
using System;

namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaProfile {
    public Int32 id { get; set; }
    public String name { get; set; }
}
