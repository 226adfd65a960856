/*
 * Enumerates the rule kinds a field can list for its when and then rules; none of the Jalretor
 * fields shown lists any of them.
 */
namespace valreza.FieldDefinitions
{
    public enum BusinessRule
    {
        None,
        Sender,
        Receiver,
        DocumentCategorization,
        LineCategorization,
        FormalCheck,
        FactualCheck,
        Accounting,
        Distribution,
        UserAssignment,
        BankData,
        ControlledPrice,
        Export
    }
}
