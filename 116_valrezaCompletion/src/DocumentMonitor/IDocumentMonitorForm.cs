namespace valreza.Completion.DocumentMonitor {

    /// <summary>A form which can request the loading of a document from the monitor.</summary>
    public interface IDocumentMonitorForm {
        /// <summary>Occurs when a document should be loaded from the monitor.</summary>
        event LoadDocumentFromMonitorEventHandler LoadDocumentFromMonitor;
    }
}
