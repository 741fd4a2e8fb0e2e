/*
 * Defines the mesh command that removes faces from a mesh. The constructor sets its resource-based
 * label, description, icon, priority and settings type. OnChanged runs the command: it locks the
 * model for a modify request, marks the model changing and the command busy, and then, if the tool
 * host clears any tool not of type XtraFaceChange, opens a scene node, wraps it in an
 * XtraFaceChange and records that for undo and redo. The request is built with EndBusy as its
 * completion callback.
 */
using System;

[ImageAttribute(SettingsPage.Mesh, "\r\nThe remove faces command allows you to remove faces from a mesh. Optionally you can split the mesh into it's disjoint pieces. \r\nThis allows you to split meshes on a line drawn over the faces.\r\n", 0)]
internal sealed class RemoveFacesCommand : CommandBase
    {
        /// <summary>
        /// class constructor
        /// </summary>
        public RemoveFacesCommand() :
            base(ResourceStrings.GetString(1582520412))
        {
            SetDescription(ResourceStrings.GetString(1582536540));
            SetIconName(ResourceStrings.GetString(1582438419));
            Priority = 1067;
            SetTargetToolProperties(typeof(RemoveFacesProps));
        }
        /// <summary>
        /// Name of the command.
        /// </summary>
        public override string Code()
        { return ResourceStrings2.RemoveFacesName(); }



        /// <summary>
        /// Full name of the command.
        /// </summary>
        public override string Description()
        { return ResourceStrings2.RemoveFacesFullName(); }



        /// <summary>
        /// Pass the command body
        /// </summary>
        protected override void OnChanged(EventArgs a)
        {
            base.OnChanged(a);
            GenerationRequest request = new GenerationRequest(GenerationMode.Modify, new Action(EndBusy), null);
            // If the lock is refused, the method returns before any flag is set, so nothing needs
            // to be reset.
            if (!AppSettings.TryLockModel(request, false)) return;
            //we want to change the model.
            SetModelChanging(true);
            SetBusy(true);
            // On a false result nothing more happens here, and the changing and busy flags set
            // above stay set.
            if (AppHost.GetToolHost().ClearToolIfNotOfType<XtraFaceChange>())
            {
                ISceneNode faceModel = AppHost.Locator.OpenSceneFile(ResourceStrings.GetString(1582536540), false);
                XtraFaceChange faceChange = new XtraFaceChange(faceModel);
                // This action is added to the request that was already created with EndBusy as its
                // completion callback.
                request.SetCompletionAction(new Action(faceChange.ProcessUndoRedo));
                //save the command
                UndoRedo(faceChange, faceModel);
            }

        }

        /// <summary>
        /// Completion callback given to the request; it clears the busy flag that OnChanged set.
        /// </summary>
        public void EndBusy()
        {
            SetBusy(false);
        }
    }
