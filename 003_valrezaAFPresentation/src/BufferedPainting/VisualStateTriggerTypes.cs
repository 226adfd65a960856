namespace BufferedPainting
{
    /// <summary>
    /// What triggers a visual state transition.
    /// </summary>
    public enum VisualStateTriggerTypes
    {
        MouseEnterBounds,
        MouseLeaveBounds
    }
}
