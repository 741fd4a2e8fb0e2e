using System.Collections.Generic;

/// <summary>The name the orientation and face-removal callers use for the models a job works on.</summary>
internal partial class PartBase
{
  public List<FCore.objects.RenderContext> TargetModels { get => StlObjects; set => StlObjects = value; }
}
