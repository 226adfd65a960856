/*
 * Holds the internal names of the table kinds, each tagged with a German display label, and
 * classifies a table name as read only, external or global. All three checks are plain
 * case-sensitive comparisons against the constants, and the name list is cached on the first
 * request like in the other mappers.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    using System.Collections.Generic;
    using valreza.CaptureThis.Common.Presentation;

    /// <summary>
    /// Interner Name von Tabellen (cpt_table.sys_name).
    /// </summary>
    public class InternalNameTableMapper: InternalNameBase
    {
        /// <summary>
        /// InvoiceLineItems and DocumentLineItems carry the same label, so the label alone does not
        /// tell them apart. The internal values contain spaces and must be matched exactly.
        /// </summary>
        [DisplayName("Positionstabelle")]
        public const string InvoiceLineItems = "Invoice Line Items";

        [DisplayName("Liefertabelle")]
        public const string DeliveryNoteLineItems = "Delivery note Line Items";

        [DisplayName("Avistabelle")]
        public const string AvisLineItems = "Avis Line Items";

        [DisplayName("Mahnungstabelle")]
        public const string RequestForPaymentLineItems = "RequestForPayment Line Items";

        [DisplayName("Bestelltabelle")]
        public const string OrderLineItems = "Order Line Items";

        [DisplayName("Positionstabelle")]
        public const string DocumentLineItems = "Document Line Items";

        [DisplayName("Buchungstabelle")]
        public const string AccountingTable = "AccountingTable";

        /// <summary>
        /// The constant's name and its value differ, so stored data holds
        /// "CommoditiesManagementDelivered", not "ERP".
        /// </summary>
        [DisplayName("ERP-Tabelle")]
        public const string ERP = "CommoditiesManagementDelivered";

        [DisplayName("Kontoauszugtabelle")]
        public const string StatementOfAccountLineItems = "Statement Of Account Line Items";

        [DisplayName("Auftragsbestätigungstabelle")]
        public const string OrderConfirmationLineItems = "Order Confirmation Line Items";


        // Zur Performancesteigerung
        static readonly List<string> _allInternalNames = new List<string>();

        // NutzungsKlassen auslesen
        public static List<string> GetAllInternalNames ()
        {
            if (_allInternalNames.Count == 0)
            {
                // Falls noch nicht befüllt
                var allInternalsOfType = GetAllInternalNames(typeof (InternalNameTableMapper));
                _allInternalNames.AddRange(allInternalsOfType);
            }

            return _allInternalNames;
        }
        
        /// <summary>
        /// Warenwirtschaftstabelle kann nur gescannt und nicht gelernt werden.
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public static bool IsReadOnly (string internalName)
        {
            // True only for the ERP table; IsExternalTable uses the identical test, so the two
            // answers always agree.
            return internalName == ERP;
        }

        public static bool IsExternalTable (string internalName)
        {
            return internalName == ERP;
        }

        public static bool IsGlobal (string internalName)
        {
            // Wider than the two checks above: the accounting table is global too, though it is
            // neither read only nor external.
            return internalName == ERP || internalName == AccountingTable;
        }

    }
}
