using System;

namespace valreza.Learning.Core.IServices.Tasks
{
    /// <summary>
    /// Interface for providing adapters for the <see cref="valreza.Learning.Core.Tasks.TaskRunner"/>.
    /// </summary>
    public interface ITaskAdapter
    {
        /// <summary>
        /// Runs the task itself.
        /// </summary>
        /// <param name="configuration">Configuration string that can be evaluated.</param>
        void Run(String configuration);
    }
}
