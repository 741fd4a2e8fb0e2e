/*
 * Represents a named workflow step holding an ordered list of command ids and a flag for running
 * the first one on open. Each instance, including each duplicate, gets its own Guid.
 */
using System;
using System.Collections.Generic;

namespace FCore.pelleria
{
    [Serializable()]
    public sealed class FWorkFlowStep
    {
        private Guid id;
        private String name;
        private List<string> commandsIds = new List<string>();
        private bool executeFirstCommandOnOpen;

        public FWorkFlowStep()
        {
            // A fresh Guid is assigned even when the object is created only to be filled by
            // deserialization; the public setter then restores the stored Id.
            Id = Guid.NewGuid();
        }

        public FWorkFlowStep(string ax)
        {
            Name = ax;
            Id = Guid.NewGuid();
        }

        public Guid Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public List<string> CommandsIds { get => commandsIds; set => commandsIds = value; }
        public bool ExecuteFirstCommandOnOpen { get => executeFirstCommandOnOpen; set => executeFirstCommandOnOpen = value; }

        public void AddCommand(CommandBase command)
        {
            CommandsIds.Add(command.GetCommandId());
        }

        public void AddCommands(List<CommandBase> commands)
        {
            foreach (CommandBase item in commands)
            {
                AddCommand(item);
            }
        }

        public FWorkFlowStep Duplicate()
        {
            FWorkFlowStep x = (FWorkFlowStep)MemberwiseClone();
            // The copy gets a new Id so it is never mistaken for its source, and a separate list
            // so edits stay apart.
            x.Id = Guid.NewGuid();
            x.CommandsIds = new List<string>();
            foreach (string item in CommandsIds)
            {
                x.CommandsIds.Add(string.Copy(item));
            }
            return x;
        }
    }
}
