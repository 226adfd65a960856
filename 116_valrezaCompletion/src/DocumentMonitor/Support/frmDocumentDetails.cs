using valreza.AF.Common;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.UI;
using valreza.Completion.Events;
using valreza.Completion.Validation;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Entry;
using valreza.CompletionV2.WinForm.Entry.Grid;
using valreza.CompletionV2.WinForm.Search;
using valreza.CompletionV2.WinForm.Statistic;
using valreza.ImageViewer;
using valreza.Learning.Domain.Entities.Suppliers;
using DevExpress.XtraEditors;

namespace valreza.Completion.DocumentMonitor.Support
{
    /// <summary>
    /// Adds no members of its own, so it shows and behaves exactly like frmValidationDetails while
    /// living as its own type in the support namespace.
    /// </summary>
    public class frmDocumentDetails : frmValidationDetails
    {
    }
}
