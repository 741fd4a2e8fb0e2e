/*
 * Toolbar command that lets the user pick a face of a model, turns the model so that the face
 * points straight down, and then moves it so the face's centroid sits at Z = 0. Changing the
 * command installs an ActionMenuItem tool. Its message action draws a preview line along the
 * hovered point's direction, and its callbacks are HandleFaceSelected and OnCancel. When
 * SceneState.SetTool accepts the tool, the command hides itself and becomes read-only. OnCancel
 * clears read-only; HandleFaceSelected does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

        [ToolbarHint(CommandCategory.Move, "The orient to face and zero command allows you to orient your object to a specific mesh face and place that face on the build platform instantly. Select the face to orient your object.  ", 0)]
        internal sealed class OrientToFaceCommand : ElementBase2
        {
            public OrientToFaceCommand() : base(EncodedStringTable.LookupString(-2032648784))
            {
                SetCategory(EncodedStringTable.LookupString(-2032450767));
                SetDescription(EncodedStringTable.LookupString(-2032450767));
                Priority = 1070;
                SetElementType(typeof(PolylineDemoPainter));
                SetHelpText(LocalizedStrings.LocalizedText297());
            }

            public override string GetTag()
            {
                return LocalizedStrings.LocalizedText299();
            }

            public override string GetDescription()
            {
                return LocalizedStrings.LocalizedText300();
            }

            protected override void OnChanged(EventArgs e)
            {
                base.OnChanged(e);
                // The menu item uses the same localized text that GetTag returns.
                ActionMenuItem operation = new ActionMenuItem(LocalizedStrings.LocalizedText299(), HandleFaceSelected, OnCancel, true);
                operation.SetMessageAction(delegate(ItemSlot o)
                {
                    Vector33 offset = o.Source - SceneState.cameraEye;
                    // The preview line is a twentieth of the distance from cameraEye, so 100 units away
                    // gives 5. When viewMode is not default, it is worldPerPixel * 75 instead.
                    float length = offset.Length() / 20f;
                    if (SceneState.viewMode != default)
                    {
                        length = SceneState.worldPerPixel * 75f;
                    }

                    // The line runs from Source along Destination times length, so its drawn
                    // length matches length only when Destination has unit length.
                    Vector33 start = o.Source;
                    Vector33 normal = o.Destination;
                    AppStartup.GetMainWindow().SceneView.AddNodeLine(start, start + normal * length, SceneState.GetSettings().NodeColor, 2f);
                    // The same segment and color are also turned into ribbon segments and set as
                    // the scene view's grid items.
                    AppStartup.GetMainWindow().SceneView.SetGridItems(SceneOverlay.BuildRibbonSegments(start, start + normal * length, SceneState.GetSettings().NodeColor));
                });
                // The command is hidden and locked only if the scene accepted the tool; if SetTool
                // returns false, its state is left as it was.
                if (SceneState.SetTool(operation, false))
                {
                    SetHidden(true);
                    SetReadOnly(true);
                }
            }

            public void OnCancel()
            {
                SetReadOnly(false);
            }

            public void HandleFaceSelected(SliceInfo info)
            {
                ObjectGroup model = info.Style;
                Vector33 position = info.End;
                // Only models whose alignment is DisplayLayer.Default are reoriented; any other
                // model returns before selection or transform.
                if (model.GetAlignment() != DisplayLayer.Default)
                {
                    return;
                }

                if (!SelectionHelper.TrySelectItem(model))
                {
                    return;
                }

                AppStartup.GetMainWindow()?.SceneView?.ClearTransientLayers();
                // Each transform is wrapped in BatchUpdateActive and followed by ApplyMoveGroup
                // once the flag is cleared. The rotation is applied first because the face
                // centroid must be measured in its rotated position.
                SceneState.BatchUpdateActive = true;
                // The pivot is the center of the primary bounds, and the target direction is
                // straight down (0, 0, -1).
                model.RotateToDirection(position, new Vector33(0f, 0f, -1f), model.GetPrimaryBounds().GetCenter());
                SceneState.BatchUpdateActive = false;
                SceneState.ApplyMoveGroup(false);
                SceneState.BatchUpdateActive = true;
                // Only the first mesh is used, with the face rebuilt from info.Id; a group with no
                // meshes makes First throw InvalidOperationException.
                float height = ((IEnumerable<MeshModel>)model.GetAllMeshes()).First().CreateFace(info.Id, model.Id).GetCentroid().Z;
                // For example, a centroid at Z 12.5 gives a translation of -12.5, which leaves the
                // face centroid at 0.
                model.TranslateBy(0f, 0f, -height);
                SceneState.BatchUpdateActive = false;
                SceneState.ApplyMoveGroup(false);
            }
        }
