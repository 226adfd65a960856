/*
 * Exposes the job and order position numbers of an invoice line.
 */
namespace valreza.HumanReadableRepresentation.Model
{
    public interface IGroupableInvoiceItem
    {
        string JobPositionNumber { get; set; }
        string OrderPositionNumber { get; set; }
    }
}
