/*
 * Declares a details form that adds nothing to frmValidationDetails, so it behaves just like that
 * base form.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.WinForm;
using valreza.ImageViewer;
using valreza.Learning.Domain.Entities.Suppliers;
using DevExpress.XtraEditors;

namespace valreza.Completion.DocumentMonitor.Support
{
    public class frmDocumentDetails : frmValidationDetails
    {
    }
}
