namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// Enumerator that specifies when the update step was starts.
    /// </summary>
    public enum UpdateStep
    {
        /// <summary>
        /// This update step was executed before the update of the components
        /// </summary>
        PreUpdate,

        /// <summary>
        /// This update step was executed after the update of the components
        /// </summary>
        PostUpdate
    }
}
