/*
 * Builds a serializable summary of one part for slicing, either from a scene object group or from
 * a linked copy. Each constructor copies a name and three float values from the source group, then
 * two world bounding boxes: a primary one and one whose properties are named as including
 * supports. It then derives a machine-origin copy of the first box by shifting it with the machine
 * origin read from SceneState. The linked-copy constructor first resolves its source and finds the
 * matching group in SceneState.stlObjects, and it can stop early with only Id and IsLinkedCopy
 * set.
 */
using System;

namespace FCore.falgoritms.slicer
{
    [Serializable()]
    public sealed class SlicePart
    {
        public SlicePart(FCore.objects.ObjectGroup modelPart, int id) {
            this.Id = id;
            this.Name = modelPart.Name;
            this.Volume = modelPart.GetSourceHeight();
            this.Surface = modelPart.GetSourceDepth();
            this.SupportVolume = modelPart.GetInkjetHeight();
            this.WorldBoundingBoxMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.GetPrimaryBounds().GetMin());
            this.WorldBoundingBoxMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.GetPrimaryBounds().GetMax());
            this.WorldBoundingBoxInclSupportsMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.GetSecondaryBounds().GetMin());
            this.WorldBoundingBoxInclSupportsMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.GetSecondaryBounds().GetMax());
            // The offset negates the machine's OriginX and OriginY and leaves Z at zero, so adding
            // it moves world points into machine-origin coordinates; with OriginX 100, a world max
            // X of 150 becomes 50.
            global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 vector3 = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(-SceneState.GetMachine().OriginX, -SceneState.GetMachine().OriginY, 0.0f);
            // This must run after the world boxes are set, because it reads them; only the box
            // without supports gets a machine-origin copy.
            this.MachineOriginBoundingBoxMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(this.WorldBoundingBoxMax.X + vector3.X, this.WorldBoundingBoxMax.Y + vector3.Y, this.WorldBoundingBoxMax.Z + vector3.Z);
            this.MachineOriginBoundingBoxMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(this.WorldBoundingBoxMin.X + vector3.X, this.WorldBoundingBoxMin.Y + vector3.Y, this.WorldBoundingBoxMin.Z + vector3.Z);
        }
        public SlicePart(FCore.fobject.FLinkedCopy modelPart, int id) {
            this.Id = id;
            // Set before either early return, so a part whose source cannot be found is still
            // marked as a linked copy.
            this.IsLinkedCopy = true;
            if (!modelPart.ResolveSourceModel()) {
                // On this return, and the one below, Name stays null, the floats stay 0 and every
                // bounding box stays null.
                return;
            }
            // FirstOrDefault returns the first group whose Id matches the linked id, so any later
            // duplicates are ignored, and it yields null when nothing matches.
            FCore.objects.ObjectGroup stl = System.Linq.Enumerable.FirstOrDefault(SceneState.stlObjects, part => part.Id == modelPart.GetLinkedId());
            if (stl == null) {
                return;
            }
            this.Name = stl.Name;
            this.Volume = stl.GetSourceHeight();
            this.Surface = stl.GetSourceDepth();
            this.SupportVolume = stl.GetInkjetHeight();
            // CreateLabel is called once per corner; the false result fills the plain world box
            // and the true result fills the boxes named as including supports.
            this.WorldBoundingBoxMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.CreateLabel(false).GetMin());
            this.WorldBoundingBoxMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.CreateLabel(false).GetMax());
            this.WorldBoundingBoxInclSupportsMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.CreateLabel(true).GetMin());
            this.WorldBoundingBoxInclSupportsMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(modelPart.CreateLabel(true).GetMax());
            global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 vector3 = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(-SceneState.GetMachine().OriginX, -SceneState.GetMachine().OriginY, 0.0f);
            this.MachineOriginBoundingBoxMax = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(this.WorldBoundingBoxMax.X + vector3.X, this.WorldBoundingBoxMax.Y + vector3.Y, this.WorldBoundingBoxMax.Z + vector3.Z);
            this.MachineOriginBoundingBoxMin = new global::FCore.fjobV2.machineexportfiles.jobxml.Vector3(this.WorldBoundingBoxMin.X + vector3.X, this.WorldBoundingBoxMin.Y + vector3.Y, this.WorldBoundingBoxMin.Z + vector3.Z);
        }
        public int Id {
            get; set;
        }
        public string Name {
            get; set;
        }
        public float Volume {
            get; set;
        }
        public float Surface {
            get; set;
        }
        public float SupportVolume {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 WorldBoundingBoxMin {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 WorldBoundingBoxMax {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 WorldBoundingBoxInclSupportsMin {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 WorldBoundingBoxInclSupportsMax {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 MachineOriginBoundingBoxMin {
            get; set;
        }
        public global::FCore.fjobV2.machineexportfiles.jobxml.Vector3 MachineOriginBoundingBoxMax {
            get; set;
        }
        public bool IsLinkedCopy {
            get; set;
        }
    }
}
