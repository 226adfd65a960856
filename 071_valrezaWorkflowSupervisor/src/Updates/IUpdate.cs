namespace valreza.Workflow.Supervisor.Updates
{
    /// <summary>
    ///     Definiert ein Interface für ein Update.
    /// </summary>
    public interface IUpdate
    {
        /// <summary>
        ///     Diese Methode wird aufgerufen, wenn die Datenbank geupdated werden soll.
        /// </summary>
        void Execute();

        /// <summary>
        ///     Es gibt Updates, die Änderungen vornehmen, von denen bestimmte
        ///     Anwendungen nicht wissen und die Verarbeitungsregeln nicht kennen, es handelt sich dabei aber
        ///     um kritische Änderungen. Mit dieser Methode kann das Update Anwendungen zur Inkompatibilität
        ///     zwingen, indem Das PROFILEMODE_HASH von FileMaker geändert wird.
        /// </summary>
        bool ProfileChanged();
    }
}
