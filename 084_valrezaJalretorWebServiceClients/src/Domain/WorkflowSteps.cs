using System;
using System.Collections.Generic;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// The state of an approval-workflow step; the value is what the IIB transaction's WorkflowStep.State carries.
    /// None leaves the step's state unset.
    /// </summary>
    public enum WorkflowStepState
    {
        None = -1,
        Unkown = 0,
        OK = 1,
    }

    /// <summary>
    /// What the document sets for one approval-workflow step.
    /// </summary>
    public class WorkflowStepValues
    {
        public string User { get; set; }

        public DateTime? Deadline { get; set; }

        public WorkflowStepState State { get; set; }

        public string Comment { get; set; }

        public bool IsFinished { get; set; }

        public bool IsInitialized { get; set; }
    }

    /// <summary>
    /// The approval-workflow steps of a document, numbered from 1.
    /// </summary>
    public class WorkflowSteps
    {
        private readonly Dictionary<int, WorkflowStepValues> _steps = new Dictionary<int, WorkflowStepValues>();

        public bool? InCirculation { get; set; }

        public bool IsEmpty
        {
            get { return _steps.Count == 0; }
        }

        /// <summary>
        /// Null when the step was never set.
        /// </summary>
        public WorkflowStepValues Get(int step)
        {
            WorkflowStepValues values;
            return _steps.TryGetValue(step, out values) ? values : null;
        }

        public WorkflowStepValues GetOrCreate(int step)
        {
            var values = Get(step);
            if (values == null)
            {
                values = new WorkflowStepValues();
                _steps.Add(step, values);
            }
            return values;
        }
    }
}
