/*
 * Holds one named workflow step as a serializable record: a Guid, a name, an ordered list of
 * command names and an open flag. Commands are recorded by the name that GetName returns, and
 * Duplicate yields a copy with a new identity and its own list.
 */
using System;
using System.Collections.Generic;

namespace FCore.pelleria
{
    /// <summary>
    /// Class used for registering all the processing happening on loading of new files
    /// </summary>
    [Serializable()]
    public sealed class FWorkFlowStep
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// Stores names rather than command objects, in the order added, and keeps duplicate names.
        /// </summary>
        public List<string> CommandsIds { get; set; } = new List<string>();
#pragma warning disable S2292 // Trivial properties should be auto-implemented
        public bool ExecuteFirstCommandOnOpen { get; set; }
#pragma warning restore S2292 // Trivial properties should be auto-implemented

        public FWorkFlowStep()
        {
        }

        public FWorkFlowStep(string name)
        {
            Name = name;
        }

        public void AddCommandId(ElementBase2 fCommand)
        {
            this.CommandsIds.Add(fCommand.GetName());

        }

        public void AddCommands(List<ElementBase2> fCommands)
        {
            foreach (ElementBase2 item in fCommands)
            {
                AddCommandId(item);
            }
        }

        public FWorkFlowStep Duplicate()
        {
            FWorkFlowStep fEntry = (FWorkFlowStep)MemberwiseClone();
            // Gives the copy a new Guid so it is not confused with the original.
            fEntry.Id = Guid.NewGuid();
            // MemberwiseClone shares the list reference, so a new list keeps edits to the copy out
            // of the original.
            fEntry.CommandsIds = new List<string>();
            foreach (string item in this.CommandsIds)
            {
                fEntry.CommandsIds.Add(string.Copy(item));
            }
            return fEntry;
        }
    }
}
