/*
 * Names the source that a booking table is built from. Each original value carries a German
 * display name for the user, and later names are added after them.
 */
using valreza.CaptureThis.Common.Presentation;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Serializable lets values of this enum travel inside serialized objects. Renaming or
    /// renumbering a member can change what stored data means.
    /// </summary>
    [System.Serializable]
    public enum BookingTableToUse
    {
        [DisplayName("Undefiniert")]
        Undefined = 0,

        [DisplayName("Keiner")]
        None = 1,

        [DisplayName("Buchungstabelle aus Kopfdaten")]
        Amounts = 2,

        [DisplayName("Buchungstabelle aus Positionsdaten")]
        LineItems = 3,

        [DisplayName("Buchungstabelle aus ERP / Warenwirtschaft")]
        ERPGrouped = 4,

        /// <summary>
        /// CommoditiesManagement shares value 4 and the same label with ERPGrouped, so ToString of
        /// 4 may give either name. The same holds for ERPNotGrouped and
        /// CommoditiesManagementNotGrouped at 6.
        /// </summary>
        [DisplayName("Buchungstabelle aus ERP / Warenwirtschaft")]
        CommoditiesManagement = 4,

        [DisplayName("Buchungstabelle aus Positionsdaten (nicht gruppiert)")]
        LineItemsNotGrouped = 5,

        [DisplayName("Buchungstabelle aus ERP / Warenwirtschaft (nicht gruppiert)")]
        ERPNotGrouped = 6,

        [DisplayName("Buchungstabelle aus ERP / Warenwirtschaft (nicht gruppiert)")]
        CommoditiesManagementNotGrouped = 6,

        [DisplayName("Buchungstabelle aus Kopf- und Positionsdaten")]
        Both = 7,

        [DisplayName("Buchungstabelle aus Training")]
        BookingTable = 8,

        // names used by the booking-table recognition (030); distinct values, it switches over them
        Unknown = -1,
        /// <summary>
        /// Unknown, Error and the two RabAddition values carry no DisplayName attribute.
        /// </summary>
        Error = 9,
        LineItemsRabAddition = 10,
        ERPRabAddition = 11
    }
}
