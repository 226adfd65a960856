/*
 * Describes the filter state of the document grid: status, step, age in days and hours, and
 * document name each come with an apply flag that switches that criterion on, and RefreshFilter
 * takes the DocumentDisplay to refresh.
 */
namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// Filter settings of the document grid, as DocumentDisplay reads them.
    /// </summary>
    internal interface IMultiFilter
    {
        string CStatus { get; set; }
        bool applyStatus { get; set; }
        bool applyGlobalDeletedStatus { get; set; }
        int CStep { get; set; }
        bool applyStep { get; set; }
        int cTimestampDiffDay { get; set; }
        int cTimestampDiffHour { get; set; }
        bool applyTimestamp { get; set; }
        string cDocName { get; set; }
        bool applyDocName { get; set; }
        bool applySearchFromBegin { get; set; }
        int CurrentStepFilter { set; }
        void RefreshFilter(DocumentDisplay dd);
    }
}
