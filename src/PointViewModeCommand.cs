/*
 * Toggles the scene between points display and normal display, using the command's read-only flag
 * to mark that points mode is on. It registers the F3, A and Control key flags as its shortcut.
 * Each change re-registers plugin types, sets SceneState.displayMode, and publishes a new
 * OptionFlags message through MessageBus.
 */
using System;
using FCore.fservices;

        [ToolbarHint(CommandCategory.View, "You can also change the viewing mode to 'point' mode. This will only show the support's contact points on the object. You can drag these freely and they will snap back to the object to stay attached.", 0)]
        internal sealed class PointViewModeCommand : PluginRegistrationBase
        {
            public PointViewModeCommand() : base(EncodedStringTable.LookupString(-2032532662))
            {
                SetCategory(EncodedStringTable.LookupString(-2032436543));
                SetDescription(EncodedStringTable.LookupString(-2032436543));
                SetElementType(typeof(CalloutDrawing));
                AssignShortcut(KeyService.FKey.F3 | KeyService.FKey.A | KeyService.FKey.Control);
            }

            public override string GetTag()
            {
                return LocalizedStrings.LocalizedText0802();
            }

            public override string GetDescription()
            {
                return LocalizedStrings.LocalizedText0802();
            }

            protected override void OnChanged(EventArgs e)
            {
                base.OnChanged(e);
                // When read-only is set, the mode goes back to Normal; otherwise the command
                // becomes read-only and Points is chosen.
                if (IsReadOnly())
                {
                    RegisterPluginTypes();
                    SceneState.displayMode = DisplayMode2.Normal;
                }
                else
                {
                    RegisterPluginTypes();
                    SetReadOnly(true);
                    SceneState.displayMode = DisplayMode2.Points;
                }

                MessageBus.GetInstance().Publish(new OptionFlags());
            }

            public override void Close()
            {
                // Close marks the command read-only again while the scene is still in Points, so
                // the flag keeps matching the mode.
                if (SceneState.displayMode == DisplayMode2.Points)
                {
                    SetReadOnly(true);
                }
            }
        }
