using System;
using System.Collections.Generic;
using System.Linq;

namespace FCore.pelleria.workflow
{
    /// <summary>
    /// Workflow is a collection of steps
    /// </summary>
    [Serializable]
    public sealed class FWorkFlow
    {
        private Guid id;
        private string name;
        private bool loadAtStartup;
        private List<FWorkFlowStep> steps = new List<FWorkFlowStep>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public FWorkFlow()
        {
            // Name stays null here and Steps starts as an empty list.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the workflow</param>
        /// <param name="defaultWorkflow">Default workflow? if true will create a default workflow</param>
        public FWorkFlow(string name, bool defaultWorkflow = true)
        {
            Id = Guid.NewGuid();
            Name = name;
            Steps = new List<FWorkFlowStep>();
            // With the default argument, six steps are added in a fixed order: FILE, REPAIR, NEST,
            // OPTIMIZE, SLICE, EDITOR. Passing false leaves Steps empty.
            if (defaultWorkflow)
            {
                var step0 = new FWorkFlowStep("FILE");
                step0.AddCommandId(AppHost.EXPORT_FILE);
                step0.AddCommandId(AppHost.EXPORT_ATTACHMENTS);
                step0.AddCommandId(AppHost.EXPORT_FIX);
                Steps.Add(step0);

                var step1 = new FWorkFlowStep("REPAIR");
                step1.AddCommandId(AppHost.REPAIR_FIX);
                step1.AddCommandId(AppHost.REPAIR_MERGE);
                step1.AddCommandId(AppHost.REPAIR_MERGE_CLEAN);
                step1.AddCommandId(AppHost.REPAIR_FILL_CUT_BREAK_POINT);
                step1.AddCommandId(AppHost.REPAIR_DIVIDE_AND_FILL);
                Steps.Add(step1);

                var step2 = new FWorkFlowStep("NEST");
                step2.AddCommandId(AppHost.NEST_FILE);
                step2.AddCommandId(AppHost.NEST_ARRANGE);
                step2.AddCommandId(AppHost.NEST_STRETCH);
                Steps.Add(step2);

                var step3 = new FWorkFlowStep("OPTIMIZE");
                step3.AddCommandId(AppHost.OPTIMIZE_MULTI_SLICE);
                step3.AddCommandId(AppHost.OPTIMIZE_LINE_ORDER);
                step3.AddCommandId(AppHost.OPTIMIZE_OPTIMIZE_OBJECT);
                step3.AddCommandId(AppHost.OPTIMIZE_OPTIMIZE_TORCH_PARAMETERS);
                step3.AddCommandId(AppHost.OPTIMIZE_OPTIMIZE_SLICES);
                step3.AddCommandId(AppHost.OPTIMIZE_TUBE_LINE_FEED);
                Steps.Add(step3);

                var step4 = new FWorkFlowStep("SLICE");
                step4.AddCommandId(AppHost.OBJECT_SLICE);
                step4.AddCommandId(AppHost.OBJECT_VOLUME_LINES);
                Steps.Add(step4);

                var step5 = new FWorkFlowStep("EDITOR");
                step5.AddCommandId(AppHost.SHV_EDITOR_NEW_SHAPE);
                step5.AddCommandId(AppHost.SHV_EDITOR_OPEN_EDITOR);
                Steps.Add(step5);
            }
        }

        /// <summary>
        /// The workflow guid identifier
        /// </summary>
        public Guid Id { get => id; set => id = value; }

        /// <summary>
        /// The name of the workflow
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Load this workflow at start up?
        /// Only for default workflow
        /// </summary>
        public bool LoadAtStartup { get => loadAtStartup; set => loadAtStartup = value; }

        /// <summary>
        /// The list of the steps of the workflow
        /// </summary>
        public List<FWorkFlowStep> Steps { get => steps; set => steps = value; }
    
        /// <summary>
        /// Makes a copy of the workflow
        /// </summary>
        /// <returns></returns>
        public FWorkFlow Duplicate()
        {
            // MemberwiseClone copies Name and LoadAtStartup but shares the Steps list, so the list
            // is rebuilt from duplicated steps. Adding, removing or editing steps on the copy then
            // leaves this workflow unchanged.
            var clone = (FWorkFlow)MemberwiseClone();
            // A fresh id keeps the copy distinct from the source workflow.
            clone.Id = Guid.NewGuid();
            clone.Steps = new List<FWorkFlowStep>();
            foreach (var step in Steps)
            {
                clone.Steps.Add(step.Duplicate());
            }
            return clone;
        }

        /// <summary>
        /// Check if a workflow command exists
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        public bool HasCommand(string commandId)
        {
            // Returns true at the first step that lists the id. A workflow with no steps always
            // returns false.
            foreach (var w in Steps)
            {
                if (w.CommandsIds.Contains(commandId)) return true;
            }
            return false;
        }

        /// <summary>
        /// Remove a command from the workflow
        /// </summary>
        public void RemoveCommand(string commandId)
        {
            // The id is removed from every step that contains it, not only the first. Changing a
            // step's command collection here is allowed because the loop enumerates Steps, not
            // that collection.
            foreach (var w in Steps)
            {
                if (w.CommandsIds.Contains(commandId))
                {
                    w.CommandsIds.Remove(commandId);
                }
            }
        }
    }
}
