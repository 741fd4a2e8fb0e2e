// The rest of Namespaces.cs: empty namespaces whose names share a word with a type of the program,
// kept apart so that build-subset, which reads such words as type names, keeps the others in.
namespace FCore.dgn.Support.VolumeSupport.Mesh { }
namespace FCore.fservices.AxtraService.Model { }
namespace FCore.sys.Resources.Attributes { }
namespace FCore.sys.Resources.Icons { }
namespace FCore.sys.Resources.Languages { }
