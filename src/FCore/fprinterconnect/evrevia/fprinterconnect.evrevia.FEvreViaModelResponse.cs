/*
 * Wrapper that holds a list of models under the property models.
 */
using System.Collections.Generic;

namespace FCore.fprinterconnect.evrevia;

internal class FEvreViaModelResponse {
    public List<FEvreViaModel> models { get; set; }
}
