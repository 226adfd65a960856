/*
 * Document kinds: Unknown is the zero default, Custom is 1, and each later member counts upward
 * from 2.
 */
namespace valreza.Workflow.Core.Document
{
    [System.Serializable]
    public enum DocumentType
    {
        Unknown = 0,
        Custom = 1,
        Invoice,
        Expertise,
        Order,
        DeliveryNote, // Lieferschein
        WayBill, // Frachtbrief
        InsurancePolicy, // Versicherungspolice
    }
}
