/*
 * Maps a value list's internal name to the name of its key column. The lookup is a single switch
 * over exact, case-sensitive string constants, and the name is never parsed or split, so each list
 * must appear verbatim as a case label. Any name that is not listed, including null, gets an empty
 * string rather than an exception.
 */
namespace valreza.VersionUpdater
{
    /// <summary>
    /// Stateless; every answer is fixed at compile time by the case labels below.
    /// </summary>
    public static class ValueListDefaultKeyColumnMapper
    {
        /// <summary>
        /// valuelistInternalName must match a label character for character, including spaces,
        /// umlauts and the _ValueList suffix. For example, "abteilung_ValueList" differs in case
        /// from "Abteilung_ValueList" and returns an empty string.
        /// </summary>
        public static string GetKeyColum(string valuelistInternalName)
        {
            // C# rejects duplicate case labels, so a name maps to exactly one column. Adding a
            // name that is already listed elsewhere in this switch fails to compile.
            switch (valuelistInternalName)
            {
                // This is the largest group; every list in it shares a column literally named Key.
                // A new list keyed by Key only needs one more label here.
                case ("Abteilung_ValueList"):
                case ("AccountingArea_ValueList"):
                case ("ActivityCategory_ValueList"):
                case ("Ansprechpartner_ValueList"):
                case ("AreaCode_ValueList"):
                case ("ArticleCheckStatus_ValueList"):
                case ("ArticleReferenceData_ValueList"):
                case ("BankDataCheckStatus_ValueList"):
                case ("DataSourceToExport_ValueList"):
                case ("DocumentExportSource_ValueList"):
                case ("DocumentInputType_ValueList"):
                case ("DocumentRecord_ValueList"):
                // The FactualCheck labels are listed one by one. A similar-looking name that is
                // not spelled out here gets an empty string, not Key.
                case ("FactualCheckArticleRowCheckRowmatchStatus_ValueList"):
                case ("FactualCheckArticleRowCheckSenderStatus_ValueList"):
                case ("FactualCheckArticleRowCheckUnitPriceAmountStatus_ValueList"):
                case ("FactualCheckDeliveryCheckAmountStatus_ValueList"):
                case ("FactualCheckDeliveryCheckLockedStatus_ValueList"):
                case ("FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckDeliveryCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckDeliveryCheckRowmatchStatus_ValueList"):
                case ("FactualCheckDeliveryCheckSenderStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckAmountStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckLockedStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckQuantityStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckRowmatchStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckSenderStatus_ValueList"):
                case ("FactualCheckDeliveryRowCheckUnitPriceAmountStatus_ValueList"):
                case ("FactualCheckJobNumberCheckAmountStatus_ValueList"):
                case ("FactualCheckJobNumberCheckLockedStatus_ValueList"):
                case ("FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckJobNumberCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckJobNumberCheckRowmatchStatus_ValueList"):
                case ("FactualCheckJobNumberCheckSenderStatus_ValueList"):
                case ("FactualCheckJobNumberCheckServicePeriodStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckAmountStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckLockedStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckQuantityStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckRowmatchStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckSenderStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckServicePeriodStatus_ValueList"):
                case ("FactualCheckJobNumberRowCheckUnitPriceAmountStatus_ValueList"):
                case ("FactualCheckOrderCheckAmountStatus_ValueList"):
                case ("FactualCheckOrderCheckLockedStatus_ValueList"):
                case ("FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckOrderCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckOrderCheckRowmatchStatus_ValueList"):
                case ("FactualCheckOrderCheckSenderStatus_ValueList"):
                case ("FactualCheckOrderCheckServicePeriodStatus_ValueList"):
                case ("FactualCheckOrderRowCheckAmountStatus_ValueList"):
                case ("FactualCheckOrderRowCheckLockedStatus_ValueList"):
                case ("FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus_ValueList"):
                case ("FactualCheckOrderRowCheckNumberOnDocumentStatus_ValueList"):
                case ("FactualCheckOrderRowCheckQuantityStatus_ValueList"):
                case ("FactualCheckOrderRowCheckRowmatchStatus_ValueList"):
                case ("FactualCheckOrderRowCheckSenderStatus_ValueList"):
                case ("FactualCheckOrderRowCheckServicePeriodStatus_ValueList"):
                case ("FactualCheckOrderRowCheckUnitPriceAmountStatus_ValueList"):
                case ("FactualCheckStatus_ValueList"):
                case ("FormalCheckStatus_ValueList"):
                // The labels in this group are not in alphabetical order, so search the whole
                // switch before adding a name.
                case ("AccountingBusinessKey_ValueList"):
                case ("HouseholdServiceType_ValueList"):
                case ("IgnoreInExport_ValueList"):
                case ("JobNumber_ValueList"):
                case ("JobReference1_ValueList"):
                case ("JobReference2_ValueList"):
                case ("JobReference3_ValueList"):
                case ("KreditorGlnNummer_ValueList"):
                case ("KreditorPaymentCondition_ValueList"):
                case ("KreditorTaxCodes_ValueList"):
                case ("DeliveryNoteNumber_ValueList"):
                case ("MainJobNumber1_ValueList"):
                case ("MainJobNumber2_ValueList"):
                case ("MainJobNumber3_ValueList"):
                case ("Mengeneinheit_ValueList"):
                case ("OrderNoPosition_ValueList"):
                case ("Owner_ValueList"):
                case ("PostingCategory_ValueList"):
                case ("Projekt_ValueList"):
                case ("CheckStatus_ValueList"):
                case ("ReceiverCountry_ValueList"):
                case ("ReceiverVatIdFromDbFoundOnDocument_ValueList"):
                case ("RentalUnit_ValueList"):
                case ("SenderBankDataFromDbFoundOnDocument_ValueList"):
                case ("SenderCheckedMissingIbanOnDocument_ValueList"):
                case ("SenderCheckedWrongIbanInDatabase_ValueList"):
                case ("SenderIbanFromDbFoundOnDocument _ValueList"):
                case ("SenderTaxIdFromDbFoundOnDocument _ValueList"):
                case ("SenderVatIdFromDbFoundOnDocument _ValueList"):
                case ("StartApprovalWorkflow_ValueList"):
                case ("JobNumberCheckStatus_ValueList"):
                case ("OrderCheckStatus_ValueList"):
                case ("DeliveryCheckStatus_ValueList"):
                // This unsuffixed Steuerschlüssel_ValueList returns Key. The variants with a
                // number suffix further down return a different column.
                case ("Steuerschlüssel_ValueList"):
                case ("SupplierCostCentre1_ValueList"):
                case ("SupplierCostCentre2_ValueList"):
                case ("SupplierCostObject_ValueList"):
                case ("SupplierProject_ValueList"):
                case ("SupplierSubDoctype_ValueList"):
                case ("Tenant_ValueList"):
                case ("TransactionType_ValueList"):
                case ("TransportEquipment_ValueList"):
                case ("SubDoctype_ValueList"):
                case ("WorkflowAccessGroup_ValueList"):
                case ("WorkflowStep1State_ValueList"):
                case ("WorkflowStep2State_ValueList"):
                case ("WorkflowStep3State_ValueList"):
                case ("WorkflowStep4State_ValueList"):
                case ("WorkflowStep5State_ValueList"):
                case ("WorkflowStep1User_ValueList"):
                case ("WorkflowStep2User_ValueList"):
                case ("WorkflowStep3User_ValueList"):
                case ("WorkflowStep4User_ValueList"):
                case ("WorkflowStep5User_ValueList"):
                case ("Zahlungskonditionen_ValueList"):
                case ("LineCategory_ValueList"):
                {
                        // Returned as a literal, so callers receive exactly this spelling.
                        return "Key";
                }

                case ("OrderNo_ValueList"):
                {
                        // OrderNo_ValueList is separate from OrderNoPosition_ValueList in the Key
                        // group; only the exact name decides which column comes back.
                        return "Bestellnummer";
                }

                // Organisational level N maps to unit column N. For example,
                // CompanyOrganizationvalreZa4_ValueList maps to "CompanyOrganizationalUnit4". The
                // digit must match on both sides.
                case ("CompanyOrganizationvalreZa2_ValueList"):
                {
                        // Only levels 2 to 7 are listed, so CompanyOrganizationvalreZa1_ValueList
                        // or a level 8 name falls through to the empty string.
                        return "CompanyOrganizationalUnit2";
                }

                case ("CompanyOrganizationvalreZa3_ValueList"):
                {
                        return "CompanyOrganizationalUnit3";
                }

                case ("CompanyOrganizationvalreZa4_ValueList"):
                {
                        return "CompanyOrganizationalUnit4";
                }

                case ("CompanyOrganizationvalreZa5_ValueList"):
                {
                        return "CompanyOrganizationalUnit5";
                }

                case ("CompanyOrganizationvalreZa6_ValueList"):
                {
                        return "CompanyOrganizationalUnit6";
                }

                case ("CompanyOrganizationvalreZa7_ValueList"):
                {
                        return "CompanyOrganizationalUnit7";
                }

                case ("CostCentre2_ValueList"):
                {
                        // The column name is not derived from the list name: CostCentre2_ValueList
                        // maps to CostCenter, without the 2 and with a different spelling of the
                        // word.
                        return "CostCenter";
                }

                case ("CostType_ValueList"):
                {
                        // This is the only case where the column equals the list name with its
                        // _ValueList suffix removed.
                        return "CostType";
                }

                case ("Kostenträger_ValueList"):
                {
                        // The returned CostObject shares no text with Kostenträger_ValueList, so
                        // the mapping can only be found here.
                        return "CostObject";
                }

                // Six lists whose key column is Value. Some labels contain spaces or an equals
                // sign, and these must appear exactly as written for a match.
                case ("CurrencyUnitCalculated_ValueList"):
                case ("Kostenstelle_ValueList"):
                case ("Sachkonto_ValueList"):
                case ("Soll und Haben_ValueList"):
                case ("Währung_ValueList"):
                case ("Brutto=Netto_ValueList"):
                {
                        return "Value";
                }

                // DeliveryPositionData, JobPositionData and OrderPositionData follow one naming
                // pattern, but each returns its own column name, so a new list of this kind needs
                // its own case.
                case ("DeliveryPositionData_ValueList"):
                {
                        return "Eindeutige Lieferpositionsnummer";
                }

                case ("JobPositionData_ValueList"):
                {
                        return "Eindeutige Auftragspositionsnummer";
                }

                // Two lists with unrelated names share the Kreditorennummer column.
                case ("KreditorenSachkonten_ValueList"):
                case ("SupplierWorkflowStepUsers_ValueList"):
                {
                        return "Kreditorennummer";
                }

                case ("OrderPositionData_ValueList"):
                {
                        return "Eindeutige Bestellpositionsnummer";
                }

                // The receiver lists follow the same level rule as the company lists:
                // ReceiverOrganizationvalreZaN maps to ReceiverOrganizationalUnitN for N from 2 to
                // 7, so level 5 gives ReceiverOrganizationalUnit5. Level 1 is not listed.
                case ("ReceiverOrganizationvalreZa2_ValueList"):
                {
                        return "ReceiverOrganizationalUnit2";
                }

                case ("ReceiverOrganizationvalreZa3_ValueList"):
                {
                        return "ReceiverOrganizationalUnit3";
                }

                case ("ReceiverOrganizationvalreZa4_ValueList"):
                {
                        return "ReceiverOrganizationalUnit4";
                }

                case ("ReceiverOrganizationvalreZa5_ValueList"):
                {
                        return "ReceiverOrganizationalUnit5";
                }

                case ("ReceiverOrganizationvalreZa6_ValueList"):
                {
                        return "ReceiverOrganizationalUnit6";
                }

                case ("ReceiverOrganizationvalreZa7_ValueList"):
                {
                        return "ReceiverOrganizationalUnit7";
                }

                case ("SenderGroup_ValueList"):
                {
                        // SenderGroup_ValueList is keyed by CustomerSupplierNumber, a name
                        // unrelated to the list name.
                        return "CustomerSupplierNumber";
                }

                case ("Servicecode_ValueList"):
                {
                        return "Leistungscode";
                }

                // Six spellings, with and without a space and with the full or the short prefix,
                // for the suffixes 0, 19 and 7. All of them return the same column.
                case ("Steuerschlüssel 0_ValueList"):
                case ("Steuerschlüssel 19_ValueList"):
                case ("Steuerschlüssel 7_ValueList"):
                case ("StSchlüssel0_ValueList"):
                case ("StSchlüssel19_ValueList"):
                case ("StSchlüssel7_ValueList"):
                {
                        // All six return this upper-case name exactly as written.
                        return "STEUERSCHLUESSEL";
                }

                case ("AssignedUser_ValueList"):
                {
                        // AssignedUser_ValueList is keyed by the Name column.
                        return "Name";
                }

                // Four lists keyed by the Nummer column.
                case ("PersonalAccount_ValueList"):
                case ("SenderOfGoods_ValueList"):
                case ("ReceiverOfGoods_ValueList"):
                case ("ReceiverOfInvoice_ValueList"):
                {
                        return "Nummer";
                }
            }

            // Reached for any unlisted name, and also for null, since null matches no case label.
            // Callers get an empty string, never null, and must check for it.
            return string.Empty;
        }
    }
}
