namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Interface for mediation between UI controls and WorkingObject
    /// </summary>
    public interface IWorkingObjectBase
    {
        /// <summary>
        /// Gets the working object.
        /// </summary>
        /// <value>The working object.</value>
        WorkingObject WorkingObject { get; }
    }
}
