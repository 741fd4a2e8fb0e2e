using System;
using System.Collections.Generic;
using System.Linq;

namespace FCore.objects
{
    /// <summary>
    /// Members of a scene part that its callers use under other names: the support set (points,
    /// marks, settings) and a few shortcuts onto the part's own methods.
    /// </summary>
    public partial class ObjectGroup
    {
        // The part's support set, under every name the callers use for it.

        public SupportObjectSet SupportData { get => supports; set => supports = value; }

        public SupportObjectSet SupportParams { get => supports; set => supports = value; }

        public SupportObjectSet SupportSet { get => supports; set => supports = value; }

        public SupportObjectSet SupportObjects { get => supports; set => supports = value; }

        public SupportObjectSet SupportChildren { get => supports; set => supports = value; }

        public SupportObjectSet Attachments { get => supports; set => supports = value; }

        public SupportObjectSet attachments { get => supports; set => supports = value; }

        public SupportObjectSet MarkData { get => supports; set => supports = value; }

        public SupportObjectSet Marks { get => supports; set => supports = value; }

        public SupportObjectSet modelsimulation { get => supports; set => supports = value; }

        public SupportObjectSet Owner { get => supports; set => supports = value; }

        public SupportObjectSet PartSupports { get => supports; set => supports = value; }

        /// <summary>
        /// Cleared on existing parts before a new part is pushed onto the undo history.
        /// </summary>
        public bool NeedsIteration { get; set; } = true;

        /// <summary>
        /// The part's meshes, to which new shapes are added.
        /// </summary>
        public List<MeshModel> Children() => GetMeshes();

        /// <summary>
        /// Replaces the part's meshes with the given ones.
        /// </summary>
        public void ReplaceMeshes(List<MeshModel> items)
        {
            SetMeshes(new List<MeshModel>(items));
            ResetTriangulation(true);
        }

        /// <summary>
        /// Applies a transform to every mesh of the part and its attached objects.
        /// </summary>
        public void TransformAllShapes(Matrix42 transform) => SetAllShapesPosition(transform);

        /// <summary>Selects the part (the select all's OnSelected) under the name the import's selection calls (ClearSupportsCommand).</summary>
        public void SetSupportFlags(uint flags) => OnSelected(flags);

        /// <summary>
        /// Runs after supports were generated: pending updates are applied and the overlay rebuilt.
        /// </summary>
        public void OnSupportsGenerated()
        {
            ApplyPendingUpdate();
            UpdateOverlay();
        }

        /// <summary>
        /// Faces connected to <paramref name="start"/> whose normals stay within the angle of
        /// their neighbours (region growing on the first mesh); open-edge loops are collected
        /// into <paramref name="loops"/> when given.
        /// </summary>
        public List<Triangle6> FloodByAngle(int start, float angle, bool collectBorder, List<List<IndexPair>> loops)
        {
            MeshModel mesh = GetMeshes().FirstOrDefault();
            if (mesh == null)
                return new List<Triangle6>();
            return mesh.ExtractRegion(start, mesh.GetColor(), Id, angle, collectBorder, loops);
        }

        // The analysis toggles (z minima, shallow parts, collisions, large cross sections) change a
        // scene setting; the part then rebuilds its analysis overlay, which reads those settings.

        public void RefreshZMinima() => UpdateOverlay();

        public void CalculateShallowParts() => UpdateOverlay();

        public void UpdateCollisions() => UpdateOverlay();

        public void UpdateSurfaceParts() => UpdateOverlay();

        /// <summary>
        /// Parts can be edited (moved, cut, supported) unless they are hidden.
        /// </summary>
        public bool PartsEditable => IsShown;
    }
}
