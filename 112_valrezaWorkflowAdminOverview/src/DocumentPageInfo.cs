namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// mainly for GridVirtualizing
    /// </summary>
    internal class DocumentPageInfo
    {
        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        public int PageSize { get; set; }
        /// <summary>
        /// Gets or sets the doc num.
        /// </summary>
        /// <value>The doc num.</value>
        public int DocNum { get; set; }
    }
}
