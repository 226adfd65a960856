namespace valreza.Completion.DocumentMonitor {

    /// <summary>This enumeration defines the possible return values of the <see cref="IDocumentMonitorForm.LoadDocumentFromMonitor"/> event.</summary>
    public enum LoadDocumentResult {
        // Fields
        /// <summary>No result was assigned</summary>
        None,
        /// <summary>The document is ok</summary>
        Ok,
        /// <summary>The document was unknown</summary>
        UnknownDocument,
        /// <summary>The document was blocked</summary>
        Blocked,
        /// <summary>An unspecified error occurred</summary>
        Error,
    }
}
