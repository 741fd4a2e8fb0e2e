/*
 * Wrapper that holds a list of profiles under the property profiles.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaProfileResponse {
    public List<FEvreViaProfile> profiles { get; set; }
}
