/*
 * Holds one FieldQuotaResult for all supplier results. The getter creates an empty one on first
 * read, even after a null was set, so it never returns null.
 */
namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public class SupplierQuotas : ReportBase
    {
        private FieldQuotaResult _fieldQuotaResult;

        public FieldQuotaResult FieldQuotaResult
        {
            get { return _fieldQuotaResult ?? (_fieldQuotaResult = new FieldQuotaResult()); }
            set { _fieldQuotaResult = value; }
        }
    }
}
