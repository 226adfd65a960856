/*
 * Declares the factual-check settings tab purely through its base constructor: a caption and ten
 * key/text/default tuples. Showing, translating, loading and saving are all done by
 * CustomSettingsAdminTab.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.WinForms.Email
{
    /// <summary>
    /// The admin tab of the factual check against the ERP data (orders, deliveries, jobs,
    /// articles); the profile editor adds it when the task "Sachliche Prüfung" is on.
    /// </summary>
    [Programmability("Sachliche Prüfung Einstellungen")]
    public class FactualCheckAdminControl : CustomSettingsAdminTab
    {
        /// <summary>
        /// The tuples give the order of the check boxes from top to bottom. The first eight keys
        /// default to true, so a profile with none of them set shows every check switched on.
        /// Filling the delivery-note number from the database and allowing sender-group members
        /// default to false. The base constructor translates the caption and texts.
        /// </summary>
        public FactualCheckAdminControl()
            : base("Sachliche Prüfung",
                (ProfileCustomSettingConstants.FactualCheckEnabled, "Sachliche Prüfung durchführen", true),
                (ProfileCustomSettingConstants.FactualCheckOrdersEnabled, "Bestellungen prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, "Bestellpositionen prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, "Lieferungen prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled, "Lieferpositionen prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckJobsEnabled, "Aufträge prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, "Auftragspositionen prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckArticlesEnabled, "Artikel prüfen", true),
                (ProfileCustomSettingConstants.FactualCheckFillDeliveryNoteNumberByDataBase, "Lieferscheinnummer aus der Datenbank füllen", false),
                (ProfileCustomSettingConstants.FactualCheck_JobDataCheckSender_AllowSenderGroupMember, "Auftragsabsender: Mitglieder der Absendergruppe erlauben", false))
        {
        }
    }
}
