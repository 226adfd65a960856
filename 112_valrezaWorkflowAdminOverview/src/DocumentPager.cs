namespace valreza.Workflow.Admin.Overview
{
    using System.Collections.Generic;

    using valreza.AF.Common;
    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.Workflow.Admin.ObservationProxy;

    using Ninject;

    /// <summary>
    /// only used for GridVirtualizing currently in WF_Admin_Overview
    /// </summary>
    public static class PageSizeEnumerable
    {
        /// <summary>
        /// Steppeds the range.
        /// </summary>
        /// <param name="fromInclusive">The from inclusive.</param>
        /// <param name="toExclusive">To exclusive.</param>
        /// <param name="step">The step.</param>
        /// <returns>integer</returns>
        public static IEnumerable<int> SteppedRange(int fromInclusive, int toExclusive, int step)
        {
            // A step of 0 or less never ends while fromInclusive is below toExclusive.
            for (int i = fromInclusive; i < toExclusive; i += step)
            {
                yield return i;
            }
        }
    }

    /// <summary>
    /// Enumerates the documents of a workflow page by page.
    /// </summary>
    public static class DocumentDataSourceEnumerable
    {
        /// <summary>
        /// Enumerates the workflow documents.
        /// </summary>
        /// <param name="fromInclusive">The from inclusive.</param>
        /// <param name="toExclusive">To exclusive.</param>
        /// <param name="step">The step.</param>
        /// <param name="workflowId">The workflow identifier.</param>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        public static IEnumerable<List<DocumentViewDataRowSource>> EnumerateWorkflowDocuments(
            int fromInclusive,
            int toExclusive,
            int step,
            string workflowId,
            IObservationManager manager)
        {
            // Walks downward: from 300 down to 0 with step 100 requests 200..300, 100..200 and
            // 0..100 in that order. Each page is fetched only when the enumerator reaches it.
            for (int pageIndex = fromInclusive; pageIndex > toExclusive; pageIndex -= step)
            {
                yield return manager.GetDocuments(workflowId, global::System.Math.Max(pageIndex - step, toExclusive), pageIndex);
            }
        }
    }
}
