/*
 * Resolves which models a part command works on. After the base check passes, ValidateAttributes
 * fills StlObjects from AppSettings with the one loaded model whose Id matches PartId or, when
 * PartId is empty, with the regular models if any exist and otherwise all active ones.
 */
using System.Linq;

internal partial class PartBase:SettingsBase {
  private System.Guid partId = System.Guid.Empty;

  public System.Collections.Generic.List<FCore.objects.RenderContext> StlObjects;
  public System.Collections.Generic.List<FCore.fobject.FLinkedCopy> LinkedCopies;

  public PartBase() {
    StlObjects = new System.Collections.Generic.List<FCore.objects.RenderContext>();
    LinkedCopies = new System.Collections.Generic.List<FCore.fobject.FLinkedCopy>();
  }


  [GuidConverter("PartId",null)]
  public System.Guid PartId {
    get {
      return(partId);
    }
    set {
      partId = value;
    }
  }


  public override bool ValidateAttributes(params string[] attributes) {
    if(!base.ValidateAttributes(attributes)) {
      return(false);
    }
    if(PartId != System.Guid.Empty) {
      // A matching model is appended to StlObjects, so any earlier entries stay. No match writes
      // the formatted message and fails.
      var model = AppSettings.LoadedModels.FirstOrDefault(MatchesPartId);
      if(model == null) {
        AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582528152),PartId));
        return(false);
      } else {
        StlObjects.Add(model);
      }
    } else if(AppSettings.CountActiveModels() == 0) {
      AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582528187),PartId));
      return(false);
    } else {
      // Here the list is replaced rather than appended to.
      if(AppSettings.CountRegularModels() > 0) {
        StlObjects = AppSettings.GetRegularModels().ToList();
      } else {
        StlObjects = AppSettings.GetActiveModels().ToList();
      }
    }
    return(true);
  }


  private bool MatchesPartId(FCore.objects.RenderContext model) {
    return(model.Id.Equals(PartId));
  }
}
