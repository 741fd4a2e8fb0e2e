/*
 * Holds a named toolbar as command ids with a matching shortcut text per command, plus flags that
 * decide whether it appears in the menu, the toolbar or can be deleted. Duplicate makes a copy
 * whose lists can change independently of the source.
 */
using System;
using System.Collections.Generic;

namespace FCore.pelleria
{
    [Serializable()]
    public sealed class FToolbar
    {
        private string nameKey;

        /// <summary>
        /// Kept index-aligned with fShortCuts: entry i of each list belongs to the same command.
        /// </summary>
        private List<string> commandsIds = new List<string>();

        private List<string> fShortCuts = new List<string>();

        private bool deleteAble = true;

        private bool showInmenu = true;

        private bool showInToolbar = true;

        public FToolbar()
        {
        }

        public FToolbar(string ax)
        {
            NameKey = ax;
            // Only CommandsIds is replaced here; FShortCuts keeps its initializer's list.
            CommandsIds = new List<string>();
        }

        public string NameKey { get => nameKey; set => nameKey = value; }
        public List<string> CommandsIds { get => commandsIds; set => commandsIds = value; }
        public List<string> FShortCuts { get => fShortCuts; set => fShortCuts = value; }
        public bool DeleteAble { get => deleteAble; set => deleteAble = value; }
        public bool ShowInMenu { get => showInmenu; set => showInmenu = value; }
        public bool ShowInToolbar { get => showInToolbar; set => showInToolbar = value; }

        /// <summary>
        /// Adding the id and its shortcut together keeps the two lists aligned.
        /// </summary>
        public void AddCommand(CommandBase command)
        {
            CommandsIds.Add(command.GetCommandId());
            FShortCuts.Add(EnumText.ToDisplayString(command.GetKeyboardShortCut()));
        }

        public void AddCommands(List<CommandBase> commands)
        {
            foreach (CommandBase item in commands)
            {
                AddCommand(item);
            }
        }

        public FToolbar Duplicate()
        {
            // The clone shares the original's lists, so both are replaced with new ones before
            // return; otherwise adding to the copy would change the source.
            FToolbar x = (FToolbar)MemberwiseClone();
            x.CommandsIds = new List<string>();
            foreach (string item in CommandsIds)
            {
                x.CommandsIds.Add(string.Copy(item));
            }

            x.FShortCuts = new List<string>(x.CommandsIds.Count);
            foreach (var item in FShortCuts)
            {
                x.FShortCuts.Add(item);
            }
            return x;
        }

        public bool IsShownInToolbar()
        {
            // With the tools shown in the bottom 3D view, the "2d" toolbar is hidden.
            if (AppSettings.Settings().ViewToolsInBottom3dView)
            {
                if (NameKey.Equals("2d"))
                {
                    return false;
                }
            }

            // "Transform" and "Standard" are hidden whatever ShowInToolbar says, and the same two
            // are hidden from the menu below.
            if (NameKey == "Transform" || NameKey == "Standard")
            {
                return false;
            }

            return ShowInToolbar;
        }

        public bool IsShownInMenu()
        {
            if (NameKey == "Transform" || NameKey == "Standard")
            {
                return false;
            }
            return ShowInMenu;
        }
    }
}
