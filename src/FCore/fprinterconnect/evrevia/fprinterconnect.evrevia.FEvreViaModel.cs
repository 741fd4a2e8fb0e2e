/*
 * Model entry with a name, id and profile id; ToString formats all three for display.
 */
using System;

namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaModel {
    public Int32 id { get; set; }
    public String name { get; set; }
    public Int32 profile_id { get; set; }

    public override String ToString() {
        return name + " [ModelId: " + id + " ProfileId: " + profile_id + "]";
    }
}
