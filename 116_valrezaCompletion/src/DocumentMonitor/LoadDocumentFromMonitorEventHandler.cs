namespace valreza.Completion.DocumentMonitor {

    /// <summary>Handler for the <see cref="IDocumentMonitorForm.LoadDocumentFromMonitor"/> event.</summary>
    public delegate void LoadDocumentFromMonitorEventHandler(object sender, LoadDocumentFromMonitorEventArgs e);
}
