namespace valreza.AF.Presentation
{
    /// <summary>
    /// Switches a control's event handling off and on (nested calls count).
    /// </summary>
    public interface IEventController
    {
        string Context { get; set; }
        bool AreEventsEnabled { get; }
        void DisableEvents();
        void EnableEvents();
        void Reset();
    }
}
