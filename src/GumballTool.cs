/*
 * Drives an on-screen manipulator that moves, rotates and uniformly scales the marked models,
 * their marked children and marked linked copies. CommitSelection places the pivot and picks which
 * handles may appear. BeginHandleDrag or BeginTargetDrag then records the grabbed handle and the
 * platform limits. UpdateFromDrag turns each pair of mouse rays into an offset, angle or factor
 * and passes it to ApplyTranslation, ApplyRotation or ApplyScale, and EndDrag bakes the result and
 * clears the drag state. Translation and rotation steps go to the objects at once and also build
 * up in the shared Rotation matrix, which DrawGumball uses to draw the handles where the objects
 * now are, and a custom tool gets the steps through the event bus instead.
 */
using FCore.fobject;
using FCore.objects;
using FCore.utils;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class GumballTool : IDisposable {
    /// <summary>
    /// Handle ids run from 0 (this field's default) to 10 (viewPlaneId). BeginHandleDrag treats any
    /// id below 11 as a gumball handle and matches each id with its own if, so the ids must stay
    /// distinct and below 11.
    /// </summary>
    private uint xArrowId;
    /// <summary>
    /// Set by CommitSelection to the handles that every selected item allows, cleared by
    /// ResetDragState, and read by DrawGumball to decide what to draw.
    /// </summary>
    public GumballFlags HandleVisibility;
    public bool XArrowActive;
    public bool YArrowActive;
    public bool ZArrowActive;
    public bool XRingActive;
    public bool YRingActive;
    public bool ZRingActive;
    public bool ScreenRingActive;
    public bool YZPlaneActive;
    public bool XZPlaneActive;
    public bool XYPlaneActive;
    public bool ViewPlaneActive;
    /// <summary>
    /// True from BeginHandleDrag (for a known id) or BeginTargetDrag until EndDrag.
    /// </summary>
    public bool IsEngaged;
    /// <summary>
    /// When set, ApplyTranslation moves only this node, UpdateFromDrag treats the drag like the
    /// horizontal plane handle, and DrawGumball draws nothing.
    /// </summary>
    public RenderContext TargetNode;
    public float HandleLength = 40f; // Size of gumball relative to camera distance
    private float ringSizeFactor = 10f;
    public float LineWidth = 3f;
    private float ringSegmentFactor = 20f;
    private float selectedLineWidth = 6f;
    private float planeSize = 0.4f;
    private uint yArrowId = 1u;
    private uint zArrowId = 2u;
    private uint xRingId = 3u;
    private uint yRingId = 4u;
    private uint zRingId = 5u;
    private uint yzPlaneId = 6u;
    private uint xzPlaneId = 7u;
    private uint xyPlaneId = 8u;
    private uint screenRingId = 9u;
    private uint viewPlaneId = 10u;
    private Vector3 pivot;
    private Vector3 rotationCenter;
    private Vector3 referencePoint;
    /// <summary>
    /// Distance dragged but not yet emitted while grid snapping is on; it carries over between
    /// UpdateFromDrag calls and EndDrag sets it back to zero.
    /// </summary>
    private Vector3 snapRemainder = Vector3.Zero2;
    /// <summary>
    /// Angle counterpart of snapRemainder, carried between rotation steps and reset by EndDrag.
    /// </summary>
    private EulerRotation angleSnapRemainder = EulerRotation.Identity;
    /// <summary>
    /// Running angle of the current drag, kept only for the value labels in DrawGumball.
    /// </summary>
    private EulerRotation totalRotation = EulerRotation.Identity;
    
    /// <summary>
    /// Unit vector from the pivot to where the ray first met the ring's plane at drag start;
    /// DrawGumball draws it as a line during a ring drag.
    /// </summary>
    private Vector3 ringDirection = Vector3.Zero2;
    
    /// <summary>
    /// Number of items CommitSelection gathered, or zero when nothing is selected or after
    /// ResetDragState outside a custom tool.
    /// </summary>
    private int placedCount = 0;
    /// <summary>
    /// True only after ComputeDragLimits found boxes to measure; ApplyTranslation clamps only then.
    /// </summary>
    private bool dragLimitsActive;
    /// <summary>
    /// Product of every translation and rotation step since the last CommitSelection or EndDrag,
    /// starting from the identity None2.
    /// </summary>
    public Matrix4 Rotation = Matrix4.None2;
    /// <summary>
    /// Allowed movement from the drag's start, in the same frame as Rotation.ExtractTranslation();
    /// dragMin is never above zero and dragMax never below it.
    /// </summary>
    private Vector3 dragMin = Vector3.Zero2;
    private Vector3 dragMax = Vector3.Zero2;

    /// <summary>
    /// The texture and the three plane meshes hold GPU resources and are released in Dispose.
    /// </summary>
    private GlTexture labelTexture = new(ResourceStrings.GetString(1582396879));
    private SKColor dragColor = SKColors.Black;
    private List<EditableObject> snapObjects = [];
    private WireMesh xyPlaneMesh = new(ResourceStrings.GetString(1582396923));
    private WireMesh yzPlaneMesh = new(ResourceStrings.GetString(1582396906));
    private WireMesh xzPlaneMesh = new(ResourceStrings.GetString(1582396821));
    public float GizmoScale = 1f;
    /// <summary>
    /// During a ring drag DrawRing draws one point for each entry at that fraction of the ring
    /// radius.
    /// </summary>
    private float[] ringFade = [ 1f, 0.75f, 0.5f, 0.25f ]; // Fade for onlyShowCircle
    /// <summary>
    /// A plane handle shows only when the view direction's component along its normal is larger
    /// than this.
    /// </summary>
    private float planeThreshold = 0.4f;
    
    public GumballTool() {
    }

    public Vector3 GetPivot() => pivot;

    public void SetPivot(Vector3 a) => pivot = a;

    public Vector3 GetRotationCenter() => rotationCenter;

    public void SetRotationCenter(Vector3 a) => rotationCenter = a;

    public Vector3 GetReferencePoint() => referencePoint;

    public void SetReferencePoint(Vector3 a) => referencePoint = a;
    
    /// <summary>
    /// Suspends the label texture and plane meshes; the null checks let it run even if a field was
    /// never set.
    /// </summary>
    public void Dispose() {
        labelTexture?.Suspend();
        xyPlaneMesh?.Suspend();
        yzPlaneMesh?.Suspend();
        xzPlaneMesh?.Suspend();
    }

    /// <summary>
    /// Snaps the offset to the grid when asked, clamps it to the build platform, moves the targets
    /// and folds the result into Rotation.
    /// </summary>
    public void ApplyTranslation(Vector3 offset) {
        Vector3 current;
        
        // Each axis adds the raw offset to the remainder and emits only whole grid steps. With
        // GridSnapDistance 5 and moves of 2, 2, 2 the remainder reaches 2, 4, then 6; floor(6/5)
        // is 1, so a step of 5 is emitted and 1 is kept. Math.Floor rounds down, so a remainder of
        // -0.5 emits -5 at once and keeps 4.5.
        if (AppSettings.GetAppSettings().GridSnap || AppSettings.GetShadowEnabled()) {
            snapRemainder += offset;
            offset.X = 0f;
            int num3 = (int)Math.Floor(snapRemainder.X / AppSettings.GetAppSettings().GridSnapDistance);
            if (num3 != 0) {
                snapRemainder.X -= num3 * AppSettings.GetAppSettings().GridSnapDistance;
                offset.X = num3 * AppSettings.GetAppSettings().GridSnapDistance;
            }
            offset.Y = 0f;
            int num4 = (int)Math.Floor(snapRemainder.Y / AppSettings.GetAppSettings().GridSnapDistance);
            if (num4 != 0) {
                snapRemainder.Y -= num4 * AppSettings.GetAppSettings().GridSnapDistance;
                offset.Y = num4 * AppSettings.GetAppSettings().GridSnapDistance;
            }
            offset.Height = 0f;
            int num5 = (int)Math.Floor(snapRemainder.Height / AppSettings.GetAppSettings().GridSnapDistance);
            if (num5 != 0) {
                snapRemainder.Height -= num5 * AppSettings.GetAppSettings().GridSnapDistance;
                offset.Height = num5 * AppSettings.GetAppSettings().GridSnapDistance;
            }
        }
        // A custom tool receives the offset as a VectorHolder message; nothing is clamped or moved
        // here, though Rotation still grows below.
        if (AppSettings.HasCustomTool()) {
            VectorHolder value = new(offset);
            EventBus.Instance().Send(value);
        } else {
            // The offset is clamped against limits taken as the room left between the selection's
            // box and the platform's box when the drag began. Rotation.ExtractTranslation() gives the movement
            // so far, so the sum is compared with those limits and not with world positions. Only
            // the top of the third axis is limited and nothing holds it from below.
            if (AppSettings.GetAppSettings().LimitDragToBuildPlatform && dragLimitsActive) {
                current = Rotation.ExtractTranslation();
                if (current.X + offset.X > dragMax.X) {
                    offset.X = dragMax.X - current.X;
                }
                if (current.X + offset.X < dragMin.X) {
                    offset.X = dragMin.X - current.X;
                }
                if (current.Y + offset.Y > dragMax.Y) {
                    offset.Y = dragMax.Y - current.Y;
                }
                if (current.Y + offset.Y < dragMin.Y) {
                    offset.Y = dragMin.Y - current.Y;
                }
                if (current.Height + offset.Height > dragMax.Height) {
                    offset.Height = dragMax.Height - current.Height;
                }
            }
            // With no target, a marked model moves as a whole; for an unmarked model only its
            // marked children move, and marked linked copies move in their own pass.
            if (TargetNode != null) {
                TargetNode.MoveBy(offset);
            } else {
                foreach (RenderContext node in AppSettings.LoadedModels) {
                    if (node.IsMarked()) {
                        node.MoveBy(offset);
                    } else {
                        IEnumerable<ChildItem> selectedChildren = node.GetChildren().Where(it1 => it1.IsMarked());
                        foreach (ChildItem child in selectedChildren) {
                            child.ShiftBy(offset);
                        }
                    }
                }
                IEnumerable<FLinkedCopy> selectedLinks = from it01 in AppSettings.LinkedCopies
                                                          where it01.IsMarked()
                                                          select it01;
                foreach (FLinkedCopy link in selectedLinks) {
                    link.MoveBy(offset);
                }
            }
        }
        // Applied in every path, so the drawn handles and the translation labels follow the
        // emitted, clamped offset.
        Rotation *= Matrix4.CreateTranslation(offset);
    }
    
    /// <summary>
    /// Snaps the angle step, applies it about the pivot to the marked items and records it in
    /// totalRotation and Rotation.
    /// </summary>
    public void ApplyRotation(EulerRotation a) {
        // Same carry as in ApplyTranslation, per angle and with GridSnapAngle as the step; with a
        // step of 15, raw steps of 10 and 10 emit 0 and then 15, keeping 5.
        if (AppSettings.GetAppSettings().GridSnap || AppSettings.GetShadowEnabled()) {
            angleSnapRemainder += a;
            float num = AppSettings.GetAppSettings().GridSnapAngle;
            a.AngleX = 0f;
            int num3 = (int)Math.Floor(angleSnapRemainder.AngleX / num);
            if (num3 != 0) {
                angleSnapRemainder.AngleX -= num3 * num;
                a.AngleX = num3 * num;
            }
            a.AngleY = 0f;
            int num4 = (int)Math.Floor(angleSnapRemainder.AngleY / num);
            if (num4 != 0) {
                angleSnapRemainder.AngleY -= num4 * num;
                a.AngleY = num4 * num;
            }
            a.AngleZ = 0f;
            int num5 = (int)Math.Floor(angleSnapRemainder.AngleZ / num);
            if (num5 != 0) {
                angleSnapRemainder.AngleZ -= num5 * num;
                a.AngleZ = num5 * num;
            }
        }
        // A zero step, which snapping gives while the remainder is under one step, does nothing at
        // all.
        if (!a.IsZero()) {
            if (AppSettings.HasCustomTool()) {
                EventBus.Instance().Send(new SupportCandidate(a.AngleX, a.AngleY, a.AngleZ, GetPivot()));
            } else {
                foreach (RenderContext obj in AppSettings.LoadedModels) {
                    if (obj.IsMarked()) {
                        obj.ApplyTransform(a.AngleX, a.AngleY, a.AngleZ, GetPivot());
                    } else {
                        IEnumerable<ChildItem> selectedChildren = obj.GetChildren().Where(it1 => it1.IsMarked());
                        foreach (ChildItem child in selectedChildren) {
                            child.ApplyTransform(a.AngleX, a.AngleY, a.AngleZ, GetPivot());
                        }
                    }
                }
            }
            // Math.Atan2 in UpdateFromDrag returns angles in (-180, 180] degrees, so when the two
            // hits straddle that seam the difference jumps by about 360. A step beyond ±350 is
            // taken as such a jump and corrected in the displayed total only.
            totalRotation += a;
            if (a.AngleX > 350f) {
                totalRotation += new EulerRotation(-360f, 0f, 0f);
            }
            if (a.AngleX < -350f) {
                totalRotation += new EulerRotation(360f, 0f, 0f);
            }
            if (a.AngleY > 350f) {
                totalRotation += new EulerRotation(0f, -360f, 0f);
            }
            if (a.AngleY < -350f) {
                totalRotation += new EulerRotation(0f, 360f, 0f);
            }
            if (a.AngleZ > 350f) {
                totalRotation += new EulerRotation(0f, 0f, -360f);
            }
            if (a.AngleZ < -350f) {
                totalRotation += new EulerRotation(0f, 0f, 360f);
            }
            // The rotation about the pivot is appended to Rotation so DrawGumball turns the
            // handles with the objects.
            Rotation *= MatrixFactory.RotateAroundAxis(a.AngleX, a.AngleY, a.AngleZ, GetPivot());
        }
    }
    
    /// <summary>
    /// Scaling is always uniform. A selected node scales about the point its own
    /// GetAverageSize() returns, while selected children scale about the shared pivot.
    /// Linked copies and TargetNode play no part here.
    /// </summary>
    public void ApplyScale(float factor) {
    	// The objects are scaled directly and Rotation is left unchanged, so the scale has no
    	// share in the matrix that EndDrag hands to the models.
    	foreach (RenderContext node in AppSettings.LoadedModels) {
            if (node.IsMarked()) {
                node.Transform(factor, factor, factor, node.GetAverageSize());
    		    continue;
            }
            IEnumerable<ChildItem> selectedChildren = node.GetChildren().Where(it1 => it1.IsMarked());
            foreach (ChildItem child in selectedChildren) {
                child.ScaleAbout(factor, factor, factor, GetPivot());
            }
    	}
    }
    
    /// <summary>
    /// Rebuilds the pivot and handle set from the current selection and returns the pivot. Boxes
    /// are collected where available; when every selected item gave one, the pivot is the center of
    /// their joint box, otherwise it is the average of the points summed below.
    /// </summary>
    public Vector3 CommitSelection() {
        List<EditableObject> list = [];
        SetPivot(default);
        List<BoundingBox> list2 = [];
        list.Clear();
        // All handles start on and each selected item's style is intersected in, so only handles
        // that every item allows survive.
        HandleVisibility.SetAll(true);
        Rotation = Matrix4.None2;
        foreach (RenderContext obj in AppSettings.LoadedModels) {
            if (obj.IsMarked()) {
                list.Add(obj);
                // A marked model adds its primary box center to the running sum; its marked
                // children below are added as well.
                SetPivot(GetPivot() + obj.GetPrimaryBox().Center());
                if (obj.GetSecondaryBox() != null) {
                    list2.Add(obj.GetSecondaryBox());
                }
                if (obj.GetMeshList().Count > 0) {
                    HandleVisibility.IntersectWith(obj.GetMeshList().First().GumballStyle);
                }
            }
            IEnumerable<ChildItem> children = obj.GetChildren();
            foreach (ChildItem child in children) {
                if (child.IsMarked()) {
                    list.Add(child);
                    // Children add their GetAverageSize() point but no box, so any selected child
                    // makes list2 shorter than list and forces the averaging branch.
                    SetPivot(GetPivot() + child.GetAverageSize());
                    IEnumerable<Mesh> meshes = child.GetChildren().Where(it1 => it1.IsHighlighted());
                    foreach (Mesh mesh in meshes) {
                        HandleVisibility.IntersectWith(mesh.GumballStyle);
                    }
                }
            }
        }
        IEnumerable<FLinkedCopy> selectedLinks = AppSettings.LinkedCopies.Where(it1 => it1.IsMarked());
        BoundingBox box;
        foreach (FLinkedCopy fLinkedCopy in selectedLinks) {
            box = fLinkedCopy.GetBoundingShape(true);
            if (box != null) {
                list2.Add(box);
            }
            list.Add(fLinkedCopy);
            SetPivot(GetPivot() + fLinkedCopy.GetAverageSize());
            HandleVisibility.IntersectWith(fLinkedCopy.GumballHandles);
        }
        // With a custom tool the summed point is returned before the division below, and
        // placedCount keeps its earlier value.
        if (AppSettings.HasCustomTool()) {
            EventBus.Instance().Send(new ManipulationEnded());
            return GetPivot();
        }
        if (list.Count > 0) {
            placedCount = list.Count;
            // Example: two models with secondary boxes from 0 to 10 and from 20 to 30 on X give a
            // pivot X of 15 from the joint box, whatever their primary centers were.
            if (list2.Count == list.Count) {
                box = new BoundingBox(list2);
                SetPivot(box.Center());
            } else {
                SetPivot(new Vector3( GetPivot().X / (float)list.Count, GetPivot().Y / (float)list.Count, GetPivot().Height / (float)list.Count));
            }
            return GetPivot();
        }
        // An empty selection returns the origin; HandleVisibility stays fully set and Rotation
        // stays at identity.
        placedCount = 0;
        return new Vector3(0f, 0f, 0f);
    }
    
    /// <summary>
    /// Computes the platform limits first, then raises the flag and drag color for the grabbed id;
    /// an id that matches no handle only recomputes the limits.
    /// </summary>
    public void BeginHandleDrag(uint handleId, Ray ray) {
        ComputeDragLimits();
        if (handleId < 11u) {
            IsEngaged = true;
        }
        if (handleId == xArrowId) {
            XArrowActive = true;
            dragColor = AppSettings.GetAppSettings().XGumballColor;
        }
        if (handleId == yArrowId) {
            YArrowActive = true;
            dragColor = AppSettings.GetAppSettings().YGumballColor;
        }
        if (handleId == zArrowId) {
            ZArrowActive = true;
            dragColor = AppSettings.GetAppSettings().ZGumballColor;
        }
        if (handleId == xRingId) {
            XRingActive = true;
            dragColor = AppSettings.GetAppSettings().XGumballColor;
            // The ray is cut against the plane through the pivot whose normal is the ring's axis,
            // and the unit vector to that hit is kept for drawing.
            ringDirection = (GeometryMath.IntersectLines(ray, new(1f, 0f, 0f), GetPivot()) - GetPivot()).Normalized();
            dragColor = AppSettings.GetAppSettings().XGumballColor;
        }
        if (handleId == yRingId) {
            YRingActive = true;
            ringDirection = (GeometryMath.IntersectLines(ray, new(0f, 1f, 0f), GetPivot()) - GetPivot()).Normalized();
            dragColor = AppSettings.GetAppSettings().YGumballColor;
        }
        if (handleId == zRingId) {
            ZRingActive = true;
            ringDirection = (GeometryMath.IntersectLines(ray, new(0f, 0f, 1f), GetPivot()) - GetPivot()).Normalized();
            dragColor = AppSettings.GetAppSettings().ZGumballColor;
        }
        if (handleId == screenRingId) {
            ScreenRingActive = true;
            dragColor = SKColors.Black;
        }
        if (handleId == yzPlaneId) {
            YZPlaneActive = true;
            dragColor = SKColors.Black;
        }
        if (handleId == xzPlaneId) {
            XZPlaneActive = true;
            dragColor = SKColors.Black;
        }
        if (handleId == xyPlaneId) {
            XYPlaneActive = true;
            dragColor = SKColors.Black;
        }
        if (handleId == viewPlaneId) {
            ViewPlaneActive = true;
            dragColor = SKColors.Black;
        }
    }
    
    /// <summary>
    /// Starts a direct drag of one model; the pivot is set to the grabbed point so the horizontal
    /// drag plane in UpdateFromDrag passes through it.
    /// </summary>
    public void BeginTargetDrag(RenderContext obj, Vector3 p) {
        ComputeDragLimits();
        IsEngaged = true;
        TargetNode = obj;
        SetPivot(p);
    }

    /// <summary>
    /// Turns the movement between two mouse rays into one step for the active handle. Exactly one
    /// branch runs, in the order of the checks, and every call ends with an EditStateEvent, even
    /// when no handle is active.
    /// </summary>
    public void UpdateFromDrag(Ray previous, Ray current) {
        Vector3 move;
        Vector3 start, end;
        Vector2 startAngle, endAngle;
        float startDistance, endDistance;
        float factor;
        EulerRotation rotation;
        // A direct model drag is grouped with the translation handles because TargetNode only ever
        // moves.
        if (XArrowActive || YArrowActive || ZArrowActive || XYPlaneActive || XZPlaneActive || YZPlaneActive || ViewPlaneActive || TargetNode != null) {
            move = Vector3.Zero2;
            if (XArrowActive) {
                // For an arrow, each ray is cut against a plane through the pivot whose normal is
                // the view vector EyeOffsetAbs with that arrow's axis set to zero, so the plane contains
                // the axis and faces the camera as much as it can. Only the axis component of the
                // difference is kept.
                start = GeometryMath.IntersectLines(previous, new(0f, -AppSettings.EyeOffsetAbs.Y, -AppSettings.EyeOffsetAbs.Height), GetPivot());
                end = GeometryMath.IntersectLines(current, new(0f, -AppSettings.EyeOffsetAbs.Y, -AppSettings.EyeOffsetAbs.Height), GetPivot());
                move.X = (end - start).X;
            } else if (YArrowActive) {
                start = GeometryMath.IntersectLines(previous, new(-AppSettings.EyeOffsetAbs.X, 0f, -AppSettings.EyeOffsetAbs.Height), GetPivot());
                end = GeometryMath.IntersectLines(current, new(-AppSettings.EyeOffsetAbs.X, 0f, -AppSettings.EyeOffsetAbs.Height), GetPivot());
                move.Y = (end - start).Y;
            } else if (ZArrowActive) {
                start = GeometryMath.IntersectLines(previous, new(-AppSettings.EyeOffsetAbs.X, -AppSettings.EyeOffsetAbs.Y, 0f), GetPivot());
                end = GeometryMath.IntersectLines(current, new(-AppSettings.EyeOffsetAbs.X, -AppSettings.EyeOffsetAbs.Y, 0f), GetPivot());
                move.Height = (end - start).Height;
            } else if (YZPlaneActive || TargetNode != null) {
                start = GeometryMath.IntersectLines(previous, new(0f, 0f, 1f), GetPivot());
                end = GeometryMath.IntersectLines(current, new(0f, 0f, 1f), GetPivot());
                move.X = (end - start).X;
                move.Y = (end - start).Y;
            } else if (XZPlaneActive) {
                start = GeometryMath.IntersectLines(previous, new(0f, 1f, 0f), GetPivot());
                end = GeometryMath.IntersectLines(current, new(0f, 1f, 0f), GetPivot());
                move.X = (end - start).X;
                move.Height = (end - start).Height;
            } else if (XYPlaneActive) {
                start = GeometryMath.IntersectLines(previous, new(1f, 0f, 0f), GetPivot());
                end = GeometryMath.IntersectLines(current, new(1f, 0f, 0f), GetPivot());
                move.Y = (end - start).Y;
                move.Height = (end - start).Height;
            } else if (ViewPlaneActive) {
                // The view plane moves freely along the plane through the pivot that faces along
                // EyeOffsetAbs. It uses the distance along each ray to that plane.
                AxiralleToor projector = new(AppSettings.EyeOffsetAbs, GetPivot());
                startDistance = projector.IntersectRayLine(previous);
                start = previous.StepFrom(startDistance);
                endDistance = projector.IntersectRayLine(current);
                move = current.StepFrom(endDistance);
                move -= start;
            }
            // The raw move still goes through snapping and clamping in ApplyTranslation.
            ApplyTranslation(move);
        } else if (XRingActive || YRingActive || ZRingActive) {
            rotation = default;
            // Each hit is made relative to the pivot, normalized, and reduced to the two
            // coordinates of the ring's plane; the angle between them comes from Math.Atan2 and
            // 57.295776 converts radians to degrees.
            if (XRingActive) {
                move = GeometryMath.IntersectLines(previous, new(1f, 0f, 0f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                startAngle = move.ToYZ();
                move = GeometryMath.IntersectLines(current, new(1f, 0f, 0f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                endAngle = move.ToYZ();
                // Example for the Z ring, which uses the same sign: a start of (1, 0) and an end
                // of (0, 1) give -57.295776 × (0 - π/2) = +90 degrees.
                rotation.AngleX = -57.295776f * (float)(Math.Atan2(startAngle.Y, startAngle.X) - Math.Atan2(endAngle.Y, endAngle.X));
            } else if (YRingActive) {
                move = GeometryMath.IntersectLines(previous, new(0f, 1f, 0f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                startAngle = move.ToXZ();
                move = GeometryMath.IntersectLines(current, new(0f, 1f, 0f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                endAngle = move.ToXZ();
                // This ring uses the opposite sign from the X and Z rings.
                rotation.AngleY = 57.295776f * (float)(Math.Atan2(startAngle.Y, startAngle.X) - Math.Atan2(endAngle.Y, endAngle.X));
            } else {
                move = GeometryMath.IntersectLines(previous, new(0f, 0f, 1f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                startAngle = move.Xy();
                move = GeometryMath.IntersectLines(current, new(0f, 0f, 1f), GetPivot());
                move -= GetPivot();
                move = move.Normalized();
                endAngle = move.Xy();
                rotation.AngleZ = -57.295776f * (float)(Math.Atan2(startAngle.Y, startAngle.X) - Math.Atan2(endAngle.Y, endAngle.X));
            }
            // The angle then goes through angle snapping in ApplyRotation.
            ApplyRotation(rotation);
        } else if (ScreenRingActive) {
            start = GeometryMath.IntersectLines(previous, new(0f, 1f, 0f), GetPivot());
            end = GeometryMath.IntersectLines(current, new(0f, 1f, 0f), GetPivot());
            // The scale factor is the ratio of the distances of the two hits from the pivot,
            // on the plane through the pivot. It is then pushed a further 2%
            // in the direction it already leans, so 1.01 becomes 1.0302. When the hits are the
            // same distance, the factor is 0.98 and the model shrinks.
            factor = (end - GetPivot()).Length() / (start - GetPivot()).Length();
            if (factor > 1f) {
                factor *= 1.02f;
            } else {
                factor *= 0.98f;
            }
            // This guards against a zero or negative factor, which the ratio can produce when a
            // hit lands at the pivot.
            if (factor > 1E-05) {
                ApplyScale(factor);
            }
        }
        // Raised after each update so listeners can refresh whatever they show about the edit.
        EditStateEvent value = new();
        EventBus.Instance().Send(value);
    }

    /// <summary>
    /// Ends any drag: clears handle flags and snap state, bakes Rotation into the models unless a
    /// custom tool is active, optionally aligns the moved objects, and resets the drag matrix and
    /// limits last.
    /// </summary>
    public void EndDrag(Ray ray) {
        IsEngaged = false;
        XArrowActive = false;
        YArrowActive = false;
        ZArrowActive = false;
        XRingActive = false;
        YRingActive = false;
        ZRingActive = false;
        ScreenRingActive = false;
        YZPlaneActive = false;
        XZPlaneActive = false;
        XYPlaneActive = false;
        ViewPlaneActive = false;
        // The carries reset here, so a partial grid step left over from one drag never adds to the
        // next one.
        snapRemainder = Vector3.Zero2;
        angleSnapRemainder = EulerRotation.Identity;
        totalRotation = EulerRotation.Identity;
        Matrix4 total = Rotation;
        if (!AppSettings.HasCustomTool()) {
            // Workflow updates are switched off before the models receive the matrix.
            AppSettings.RunWorkflowUpdate(false);
            // A marked model takes Rotation as a whole; an unmarked model with at least one marked
            // child gets it with true, and linked copies get no matrix in this loop.
            foreach (RenderContext obj in AppSettings.LoadedModels) {
                if (obj.IsMarked()) {
                    obj.ApplyMatrix(Rotation, false);
                } else {
                    IEnumerable<ChildItem> selectedChildren = obj.GetChildren().Where(it1 => it1.IsMarked());
                    // Rotation is still the drag matrix at this point; it is reset only at the
                    // end, after these calls and the alignment check have read it.
                    if (selectedChildren.Count() > 0) {
                        obj.ApplyMatrix(Rotation, true);
                    }
                }
            }
            // Pixel snapping runs only when the drag really transformed something. InTransformBatch is set only
            // for the duration of those agl.qof calls, and RunWorkflowUpdate(true) is restored only on this
            // path.
            if (AppSettings.GetAppSettings().PixelSnap && !total.Equals(Matrix4.None2)) {
                AppSettings.InTransformBatch = true;
                if (TargetNode != null) {
                    AlignFacesCommand.AlignObject(TargetNode, false);
                } else {
                    IEnumerable<RenderContext> selectedNodes = AppSettings.LoadedModels.Where(it1 => it1.IsMarked());
                    foreach (RenderContext node in selectedNodes) {
                        AlignFacesCommand.AlignObject(node, false);
                    }
                    IEnumerable<FLinkedCopy> selectedLinks = AppSettings.LinkedCopies.Where(it1 => it1.IsMarked());
                    foreach (FLinkedCopy link in selectedLinks) {
                        AlignFacesCommand.AlignLinkedCopy(link, false);
                    }
                }
                AppSettings.InTransformBatch = false;
                AppSettings.RunWorkflowUpdate(true);
            }
            // Runs for every non-custom end of drag, whether or not alignment ran.
            AppSettings.RefreshPrintState();
        }
        // Sent in both paths, after the model updates are done.
        EditStartEvent value = new();
        EventBus.Instance().Send(value);
        // TargetNode is cleared only after alignment, which reads it to choose between one object
        // and the selection.
        TargetNode = null;
        Rotation = Matrix4.None2;
        dragMax = Vector3.Zero2;
        dragMin = Vector3.Zero2;
        dragLimitsActive = false;
        snapObjects.Clear();
    }
    /// <summary>
    /// Outside a custom tool this hides every handle and zeroes placedCount; the GumballReset
    /// message is sent in both cases.
    /// </summary>
    public void ResetDragState() {
        if (!AppSettings.HasCustomTool()) {
            placedCount = 0;
            HandleVisibility.SetAll(false);
        }
        EventBus.Instance().Send(new GumballReset());
    }
    public int GetPlacedCount() => placedCount;
    public void SetPlacedCount(int a) => placedCount = a;
    
    /// <summary>
    /// Finds how far the whole scene may move before leaving the build platform; the result is
    /// zero-based so it matches Rotation.ExtractTranslation() in ApplyTranslation.
    /// </summary>
    private void ComputeDragLimits() {

        dragMax = Vector3.Zero2;
        dragMin = Vector3.Zero2;
        dragLimitsActive = false;
        
        // With the option off, or with both CountRegularModels() and CountEnabledCopies() at zero, the limits stay off and the
        // drag is not clamped.
        if (!AppSettings.GetAppSettings().LimitDragToBuildPlatform || AppSettings.CountRegularModels() == 0 && AppSettings.CountEnabledCopies() == 0) {
            return;
        }
        // Every enabled linked copy and every regular model is measured, not just the selected
        // ones.
        BoundingBox platform = AppSettings.GetSelectedMachine().GetBuildPlatformBounds();
        List<BoundingBox> list = [];
        IEnumerable<FLinkedCopy> links = AppSettings.GetEnabledCopies();
        foreach (FLinkedCopy fLinkedCopy in links) {
            BoundingBox linkBox = fLinkedCopy.GetBoundingShape(true);
            if (linkBox != null) {
                list.Add(linkBox);
            }
        }
        IEnumerable<RenderContext> nodes = AppSettings.GetRegularModels();
        foreach (RenderContext node in nodes) {
            if (node.GetSecondaryBox() != null) {
                list.Add(node.GetSecondaryBox());
            }
        }
        // If no item has a box, the limits stay off and the drag is free.
        if (list.Count == 0) {
            return;
        }
        // The first box is cloned so growing it does not change the item's own box.
        BoundingBox box = list[0].Clone();
        for (int num = 1; num < list.Count; num++) {
            box.Encapsulate(list[num]);
        }
        // Example: a platform X range of 0 to 100 and scene boxes spanning 10 to 80 give dragMax.X
        // 20 and dragMin.X -10. A box already past the platform edge gives 0 on that side, so the
        // scene can stay put but not move further out.
        dragMax = Vector3.ComponentMax(platform.GetMax() - box.GetMax(), Vector3.Zero2);
        dragMin = Vector3.ComponentMin(platform.GetMin() - box.GetMin(), Vector3.Zero2);
        dragLimitsActive = true;
    }

    /// <summary>
    /// Draws the shaft from the pivot to the tip and a head beyond the tip, 5/12 of HandleLength
    /// long; with HandleLength 40 the head reaches about 16.7 units past the tip.
    /// </summary>
    private void DrawArrow(SKColor color, uint handleId, Vector3 tip) {
        // In the picking pass both parts carry the handle id instead of a color.
        if (AppSettings.IsPickingPass) {
            WireMesh.DrawLineIndexed(GetPivot(), tip, handleId);
            GizmoRenderer.DrawShaftPick(tip, tip + (tip - GetPivot()).Normalized() * 0.41666666f * HandleLength, handleId, 0.5f);
        } else {
            WireMesh.DrawLine(GetPivot(), tip, BitmapHelpers.ToNormalizedColor(color), LineWidth);
            GizmoRenderer.DrawShaft(tip, tip + (tip - GetPivot()).Normalized() * 0.41666666f * HandleLength, BitmapHelpers.ToNormalizedColor(color), 0.5f);
        }
    }
    
    /// <summary>
    /// Draws a ring around the pivot, tagged with the id when indexed and otherwise colored,
    /// thicker (selectedLineWidth) while it is being dragged.
    /// </summary>
    private void DrawRing(Vector3 axis, SKColor color, uint handleId, bool indexed, bool active, float radius) {
        if (indexed) {
            WireMesh.DrawMarkerIndexed(GetPivot(), axis, radius, handleId, LineWidth);
        } else {
            WireMesh.DrawMarker(GetPivot(), axis, radius, BitmapHelpers.ToNormalizedColor(color), (!active) ? LineWidth : selectedLineWidth);
        }
        // An active ring adds points at 100, 75, 50 and 25 percent of its radius from ringFade.
        if (active) {
            for (int i = 0; i < ringFade.Length; i++) {
                WireMesh.DrawPoint(GetPivot(), axis, ringFade[i] * radius, BitmapHelpers.ToNormalizedColor(color), 1f);
            }
        }
    }
    
    /// <summary>
    /// Renders text into a bitmap, uploads it to labelTexture and draws it near the screen position
    /// of a world point.
    /// </summary>
    private void DrawLabel(string text, Vector3 position) {
        float num = AppHost.ajpy().pdd.aaec();
        // The bitmap is 100 by 20 units times the factor from aaec(); with a factor of 2 it is 200
        // by 40 pixels and the label is centered at (100, 20).
        int num2 = (int)(100f * num);
        int num3 = (int)(20f * num);
        ThemeConfig.GetContrastTextColor();
        SKBitmap skBitmap = BitmapHelpers.CreateBitmap(num2, num3);
        try {
            using (SKCanvas sKCanvas = new(skBitmap)) {
                SKFont sKFont = ThemeConfig.ResolveFont(text);
                // The font size is scaled for drawing and divided back afterwards, so the font
                // returned by ResolveFont keeps its size for later calls.
                sKFont.Size *= num;
                BitmapHelpers.DrawCenteredLabel(sKCanvas, text, num2 / 2, num3 / 2, 6f, sKFont, ThemeConfig.GetContrastTextColor(), ThemeConfig.GetFocusColor());
                sKFont.Size /= num;
            }
            // The bitmap is disposed in finally once its pixels are in the texture, even if
            // drawing throws.
            labelTexture.LoadBitmap(skBitmap);
        } finally {
            skBitmap?.Dispose();
        }
        Vector2 screen = AppHost.ajpy().pdd.aagl(position);
        AppHost.ajpy().pdd.aaez();
        labelTexture.Apply(true);
        // The position from aagl is rounded to whole pixels before the quad is drawn.
        screen.X = (float)Math.Round(screen.X, 0);
        screen.Y = (float)Math.Round(screen.Y, 0);
        AppHost.ajpy().pdd.aabx.acyu(num2, num3, screen.X, screen.Y, 0.9f);
        labelTexture.Unbind();
        AppHost.ajpy().pdd.aafb();
    }
    
    /// <summary>
    /// No handles are drawn while a model is dragged directly. HandleLength follows the camera: the
    /// pivot's distance divided by 20 in perspective, the camera span divided by 36 in isometric,
    /// and UnitsPerPixel times 75 otherwise. This keeps the handle about the same size on screen.
    /// </summary>
    public void DrawGumball(bool reduceGmb) {
        if (TargetNode != null) {
            return;
        }
        // Depth testing is off for the whole method, so handles draw over the scene; it is
        // switched back on at the end.
        AppHost.GetGlDrawSink().DisableCapability(BufferBinding.DepthTest);
        bool fullView = AppSettings.CurrentViewMode == ShadingMode.Perspective || AppSettings.CurrentViewMode == ShadingMode.Isometric;
        if (AppSettings.CurrentViewMode == ShadingMode.Perspective) {
            HandleLength = (GetPivot() - AppSettings.EyePosition).Length() / 20f;
        } else if (AppSettings.CurrentViewMode == ShadingMode.Isometric) {
            HandleLength = (AppSettings.TargetPosition - AppSettings.EyePosition).Length() / 36f;
        } else {
            HandleLength = AppSettings.UnitsPerPixel * 75f;
        }
        // num is the arrowhead length and num2 the full arrow length, used as the ring radius.
        // Example: in perspective with the pivot 200 units from the eye, HandleLength is 10, num
        // about 4.17, num2 about 14.17 and planeSize 2.
        float num = 0.41666666f * HandleLength;
        float num2 = HandleLength + num;
        planeSize = 0.2f * HandleLength;
        // The ring's direction line is drawn twice, before and after SetBaseTransform changes the model matrix.
        // The thin line stays at the start of the drag and the thick line moves with the rotation.
        if ((ZRingActive || YRingActive || XRingActive) && !reduceGmb) {
            // The thin line is drawn before the base transform changes, so it marks the direction
            // where the drag began.
            WireMesh.DrawLine(GetPivot(), GetPivot() + ringDirection * num2, BitmapHelpers.ToNormalizedColor(dragColor), 1f);
        }
        if (XArrowActive || YArrowActive || ZArrowActive || YZPlaneActive || XZPlaneActive || XYPlaneActive) {
            // For translation drags this line joins the pivot to the pivot carried by Rotation,
            // showing the distance moved so far.
            WireMesh.DrawLine(GetPivot(), Vector3.Rotate(GetPivot(), Rotation), BitmapHelpers.ToNormalizedColor(dragColor), 1f);
        }
        // From here to the inverse below, every handle is drawn through Rotation so it follows the
        // objects during the drag.
        AppSettings.SetBaseTransform(Rotation * AppSettings.GetBaseTransform());
        if ((ZRingActive || YRingActive || XRingActive) && !reduceGmb) {
            WireMesh.DrawLine(GetPivot(), GetPivot() + ringDirection * num2, BitmapHelpers.ToNormalizedColor(dragColor), 3f);
        }
        // Each ring is drawn only in views where its axis is not edge-on: the Z ring in Top, the X
        // ring in Right and Left, the Y ring in Front, and all of them in perspective and
        // isometric.
        if (HandleVisibility.SnapAngle) {
            if (fullView || AppSettings.CurrentViewMode == ShadingMode.Top) {
                DrawRing(Vector3.UnitZ, AppSettings.GetAppSettings().ZGumballColor, zRingId, reduceGmb, ZRingActive, -num2);
            }
        }
        if (HandleVisibility.Snap) {
            if (fullView || AppSettings.CurrentViewMode == ShadingMode.Right || AppSettings.CurrentViewMode == ShadingMode.Left) {
                DrawRing(-Vector3.UnitX, AppSettings.GetAppSettings().XGumballColor, xRingId, reduceGmb, XRingActive, -num2);
            }
        }
        if (HandleVisibility.SnapGrid) {
            if (fullView || AppSettings.CurrentViewMode == ShadingMode.Front) {
                DrawRing(-Vector3.UnitY, AppSettings.GetAppSettings().YGumballColor, yRingId, reduceGmb, YRingActive, -num2);
            }
        }
        Vector3 viewDirection = Vector3.Normalize(AppSettings.EyePosition - GetPivot());
        // Example: a view direction of (0, 0.6, 0.8) passes the 0.4 threshold for the normal-Z and
        // normal-Y planes but not for the normal-X plane, so near edge-on planes are hidden.
        if (HandleVisibility.IsTranslateEnabled() && Math.Abs(viewDirection.Height) > planeThreshold) {
            Vector3 xyCorner = GetPivot() + new Vector3(HandleLength, HandleLength, 0f);
            if (reduceGmb) {
                PlaneDrawer.DrawPickSprite(xyCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitZ, yzPlaneId);
            } else {
                // The grid mesh is built once on first use and reused at each later frame.
                if (!xyPlaneMesh.HasPositions()) {
                    xyPlaneMesh.BuildFromSegments(CreatePlaneLines(AppSettings.GetAppSettings().XGumballColor, AppSettings.GetAppSettings().YGumballColor));
                }
                xyPlaneMesh.DrawSegment(xyCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitZ, LineWidth);
            }
        }
        if (HandleVisibility.IsRotateEnabled() && Math.Abs(viewDirection.Y) > planeThreshold) {
            Vector3 xzCorner = GetPivot() + new Vector3(HandleLength, 0f, HandleLength);
            if (reduceGmb) {
                PlaneDrawer.DrawPickSprite(xzCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitY, xzPlaneId);
            } else {
                if (!xzPlaneMesh.HasPositions()) {
                    xzPlaneMesh.BuildFromSegments(CreatePlaneLines(AppSettings.GetAppSettings().XGumballColor, AppSettings.GetAppSettings().ZGumballColor));
                }
                xzPlaneMesh.DrawSegment(xzCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitY, LineWidth);
            }
        }
        if (HandleVisibility.IsScaleEnabled() && Math.Abs(viewDirection.X) > planeThreshold) {
            Vector3 yzCorner = GetPivot() + new Vector3(0f, HandleLength, HandleLength);
            if (reduceGmb) {
                PlaneDrawer.DrawPickSprite(yzCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitX, xyPlaneId);
            } else {
                if (!yzPlaneMesh.HasPositions()) {
                    yzPlaneMesh.BuildFromSegments(CreatePlaneLines(AppSettings.GetAppSettings().ZGumballColor, AppSettings.GetAppSettings().YGumballColor));
                }
                yzPlaneMesh.DrawSegment(yzCorner, planeSize * 2f, planeSize * 2f, Vector3.UnitX, LineWidth);
            }
        }
        // Each arrow is skipped in the view modes where it would point straight at the camera.
        if (HandleVisibility.Visible && AppSettings.CurrentViewMode != ShadingMode.Right && AppSettings.CurrentViewMode != ShadingMode.Left) {
            DrawArrow(AppSettings.GetAppSettings().XGumballColor, xArrowId, GetPivot() + new Vector3(HandleLength, 0f, 0f));
        }
        if (HandleVisibility.Active && AppSettings.CurrentViewMode != ShadingMode.Front) {
            DrawArrow(AppSettings.GetAppSettings().YGumballColor, yArrowId, GetPivot() + new Vector3(0f, HandleLength, 0f));
        }
        if (HandleVisibility.Locked && AppSettings.CurrentViewMode != ShadingMode.Top && AppSettings.CurrentViewMode != ShadingMode.Bottom) {
            DrawArrow(AppSettings.GetAppSettings().ZGumballColor, zArrowId, GetPivot() + new Vector3(0f, 0f, HandleLength));
        }
        // The screen ring handle is drawn as a purple arrow at 45 degrees between X and the third
        // axis (0.707 of HandleLength on each).
        if (HandleVisibility.Hidden && AppSettings.CurrentSelectionMode == default) {
            DrawArrow(SKColors.Purple, screenRingId, GetPivot() + new Vector3(0.707f * HandleLength, 0f, 0.707f * HandleLength));
        }
        // The view plane is a square 0.3 of HandleLength wide, turned to EyeOffsetAbs; blending is
        // enabled only around the colored draw.
        if (HandleVisibility.Reversed && fullView) {
            if (reduceGmb) {
                PlaneDrawer.DrawPickSprite(GetPivot(), HandleLength * 0.3f, HandleLength * 0.3f, AppSettings.EyeOffsetAbs, viewPlaneId);
            } else {
                AppHost.GetGlDrawSink().EnableCapability(BufferBinding.Blend);
                PlaneDrawer.DrawColoredSprite(GetPivot(), HandleLength * 0.3f, HandleLength * 0.3f, AppSettings.EyeOffsetAbs, BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().PlaneGumballColor));
                AppHost.GetGlDrawSink().DisableCapability(BufferBinding.Blend);
            }
        }
        // The inverse undoes the multiply above, so the base transform leaves this method as it
        // came in and the labels are placed without the drag matrix.
        AppSettings.SetBaseTransform(Rotation.GetInverse() * AppSettings.GetBaseTransform());
        if (AppSettings.GetAppSettings().GumballDisplayValues && !reduceGmb) {
            // Translation labels show the movement built up in Rotation; ring labels show
            // totalRotation, both in the format taken from ResourceStrings.
            Vector3 bx4 = Rotation.ExtractTranslation();
            if (XRingActive) {
                DrawLabel(totalRotation.AngleX.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582508935), GetPivot() + new Vector3(0f, 0f, HandleLength * 2f));
            }
            if (YRingActive) {
                DrawLabel(totalRotation.AngleY.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582508935), GetPivot() + new Vector3(0f, 0f, HandleLength * 2f));
            }
            if (ZRingActive) {
                DrawLabel(totalRotation.AngleZ.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582508935), GetPivot() + new Vector3(HandleLength * 2f, 0f, 0f));
            }
            if (XArrowActive) {
                DrawLabel(bx4.X.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(0f, HandleLength * 2f, 0f));
            }
            if (YArrowActive) {
                DrawLabel(bx4.Y.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(HandleLength * 2f, 0f, 0f));
            }
            if (ZArrowActive) {
                DrawLabel(bx4.Height.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(HandleLength * 2f, 0f, 0f));
            }
            if (YZPlaneActive) {
                DrawLabel(bx4.X.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582528671) + bx4.Y.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(HandleLength * 2f, HandleLength * 2f, 0f));
            }
            if (XYPlaneActive) {
                DrawLabel(bx4.Y.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582528671) + bx4.Height.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(0f, HandleLength * 2f, HandleLength * 2f));
            }
            if (XZPlaneActive) {
                DrawLabel(bx4.X.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582528671) + bx4.Height.ToString(ResourceStrings.GetString(1582396804)) + ResourceStrings.GetString(1582504287), GetPivot() - new Vector3(HandleLength * 2f, 0f, HandleLength * 2f));
            }
        }
        AppHost.GetGlDrawSink().EnableCapability(BufferBinding.DepthTest);
    }

    /// <summary>
    /// True only for the three arrows and three plane handles; rings, the screen ring, the view
    /// plane and a direct TargetNode drag are not counted.
    /// </summary>
    internal bool IsAnyHandleActive() => ZArrowActive || XArrowActive || YArrowActive || YZPlaneActive || XYPlaneActive || XZPlaneActive;
    
    /// <summary>
    /// Builds a 3 by 3 grid over the unit square centered on the origin in the XY plane: three
    /// lines along X in color a and three along Y in color b, which DrawSegment then places, sizes
    /// and turns.
    /// </summary>
    private List<ArrowLine> CreatePlaneLines(SKColor a, SKColor b) {
        return [
        	new ArrowLine(new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), a, default(string), 1f, false, false),
        	new ArrowLine(new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f), a, default(string), 1f, false, false),
    		new ArrowLine(new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), a, default(string), 1f, false, false),
    		new ArrowLine(new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), b, default(string), 1f, false, false),
    		new ArrowLine(new Vector3(0f, -0.5f, 0f), new Vector3(0f, 0.5f, 0f), b, default(string), 1f, false, false),
    		new ArrowLine(new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), b, default(string), 1f, false, false)
    	];
    }
}
