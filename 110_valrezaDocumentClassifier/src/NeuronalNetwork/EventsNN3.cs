namespace valreza.DocumentClassifier.NeuronalNetwork
{
    #region Training delegates and events
    /// <summary>
    /// The training event handler, called when a learning started
    /// </summary>
    public delegate void LearningStartedEventHandler(object sender, LearningStartedEventArgs e);

    /// <summary>
    /// The training event handler, called when a learning started
    /// </summary>
    public delegate void LearningStartedEventHandlerNN3(object sender, LearningStartedEventArgsNN3 e);

    /// <summary>
    /// Raised for each pattern that is calculated.
    /// </summary>
    public delegate void KalkulierePatternEventHandler(object sender, KalkulierePatternEventArgs e);

    /// <summary>
    /// The training event handler, called during each successful iteration of the learning
    /// </summary>
    public delegate void IterationCompletedEventHandler(object sender, IterationCompletedEventArgs e);

    /// <summary>
    /// The training event handler, called during each successful iteration of the learning
    /// </summary>
    public delegate void IterationCompletedEventHandlerNN3(object sender, IterationCompletedEventArgsNN3 e);

    /// <summary>
    /// The training event handler, called when learning ended
    /// </summary>
    public delegate void LearningCompletedEventHandler(object sender, LearningCompletedEventArgs e);

    /// <summary>
    /// The training event handler, called when learning ended
    /// </summary>
    public delegate void LearningCompletedEventHandlerNN3(object sender, LearningCompletedEventArgsNN3 e);

    #endregion

}
