/*
 * Lists the names of the data kinds that can be synchronised as string constants. It exposes them
 * as a cached list and as a sorted, comma-separated help text. All, None and Unknown are control
 * words for the parser rather than data kinds, so they are removed from that list. Parsing
 * compares input case-insensitively against these values.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;


namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public class DataToSyncNames : InternalNameBase
    {
        /// <summary>
        /// DataToSyncHelper.Parse skips Unknown and None and expands All to every name. None is
        /// also the single entry of a list in which nothing was selected.
        /// </summary>
        public const string Unknown = "Unknown";
        public const string None = "None";
        public const string All = "All";

        public const string Clients = "Clients";
        /// <summary>
        /// A numbered series; the obsolete User and Departments entries below give levels 6 and 5
        /// of this series as their defaults.
        /// </summary>
        public const string CompanyOrganizationvalreZa2 = "CompanyOrganizationvalreZa2";
        public const string CompanyOrganizationvalreZa3 = "CompanyOrganizationvalreZa3";
        public const string CompanyOrganizationvalreZa4 = "CompanyOrganizationvalreZa4";
        public const string CompanyOrganizationvalreZa5 = "CompanyOrganizationvalreZa5";
        public const string CompanyOrganizationvalreZa6 = "CompanyOrganizationvalreZa6";
        public const string CompanyOrganizationvalreZa7 = "CompanyOrganizationvalreZa7";

        public const string Sendergroup = "Sendergroup";
        public const string Supplier = "Supplier";
        public const string Debitor = "Debitor";

        public const string Formulare = "Formulare";
        public const string ExternalDocuments = "ExternalDocuments";

        public const string TaxKeys = "TaxKeys";
        /// <summary>
        /// Matching in Parse ignores letter case but not spelling, so these values must be given
        /// exactly as written here.
        /// </summary>
        public const string Sachkonten = "Sachkonten";
        public const string CostCentre = "CostCentre";
        public const string CostCenter1 = "CostCenter1";
        public const string CostCenter2 = "CostCenter2";
        public const string CostType = "CostType";
        public const string CostObject = "CostObject";
        public const string AccountingAttribute1 = "AccountingAttribute1";
        public const string AccountingAttribute2 = "AccountingAttribute2";
        public const string AccountingAttribute3 = "AccountingAttribute3";
        public const string Project = "Project";
        public const string AccountingProposal = "AccountingProposal";
        public const string PaymentCondition = "PaymentCondition";
        /// <summary>
        /// Obsolete constants remain usable. Code that refers to them compiles with a warning
        /// carrying the attribute's message, and the string value itself is unchanged.
        /// </summary>
        [System.Obsolete("Use a CompanyOrganizationvalreZa. Default is Level 6.")]
        public const string User = "User";
        [System.Obsolete("Use a CompanyOrganizationvalreZa. Default is Level 5.")]
        public const string Departments = "Departments";

        public const string Article = "Article";

        public const string Orders = "Orders";
        public const string OrderPositions = "OrderPositions";

        public const string DeliveryNotes = "DeliveryNotes";
        public const string DeliveryNotePositions = "DeliveryNotePositions";

        public const string JobNumber = "JobNumber";
        public const string JobNumberPositions = "JobNumberPositions";
        /// <summary>
        /// The attribute message names Auftragsreferenzen as the replacement.
        /// </summary>
        [System.Obsolete("Ersetzt durch Auftragsreferenzen")]
        public const string TransportHilfsmittel = "TransportHilfsmittel";

        public const string Auftragsreferenzen = "Auftragsreferenzen";
        public const string Auftragsreferenz1 = "Auftragsreferenz1";
        public const string Auftragsreferenz2 = "Auftragsreferenz2";
        public const string Auftragsreferenz3 = "Auftragsreferenz3";
        public const string Hauptauftragsnummer1 = "Hauptauftragsnummer1";
        public const string Hauptauftragsnummer2 = "Hauptauftragsnummer2";
        public const string Hauptauftragsnummer3 = "Hauptauftragsnummer3";
        public const string Quanetro = "Quanetro";
        public const string Objects = "Objects";
        public const string AreaCodes = "AreaCodes";
        public const string AccountingAreas = "AccountingAreas";
        public const string RentalUnits = "RentalUnits";
        public const string TenantsAndOwners = "TenantsAndOwners";
        
        /// <summary>
        /// The constant is named in the plural but holds the singular "ActivityNumber"; string
        /// comparisons see the value, not the field name.
        /// </summary>
        public const string ActivityNumbers = "ActivityNumber";
        public const string DefaultActivity = "DefaultActivity";
        public const string ActivityTitle = "ActivityTitle";
        
        public const string HouseholdServiceType = "HouseholdServiceType";

        public const string UserDefined = "UserDefined";
        public const string UserDefined1 = "UserDefined1";
        public const string UserDefined2 = "UserDefined2";
        public const string UserDefined3 = "UserDefined3";
        public const string UserDefined4 = "UserDefined4";
        public const string UserDefined5 = "UserDefined5";
        public const string UserDefined6 = "UserDefined6";
        public const string UserDefined7 = "UserDefined7";
        public const string UserDefined8 = "UserDefined8";
        public const string UserDefined9 = "UserDefined9";
        public const string UserDefined10 = "UserDefined10";

        /// <summary>
        /// Built from GetAllInternalNames, so All, None and Unknown never appear. Names are ordered
        /// with the default string comparer and joined with ", ".
        /// </summary>
        public static string GetPossibleValues()
        {
            var result = GetAllInternalNames().OrderBy(x => x);
            return string.Join(", ", result);
        }

        /// <summary>
        /// Empty until the first call to GetAllInternalNames fills it. Being static, its content is
        /// shared by every caller for the life of the process.
        /// </summary>
        private static readonly List<string> _allInternalNames = new List<string>();

        public static List<string> GetAllInternalNames()
        {
            // An empty list is treated as not yet loaded, so the base lookup and the removals run
            // only while the cache holds nothing.
            if (_allInternalNames.Count == 0)
            {
                var allNames = InternalNameBase.GetAllInternalNames(typeof(DataToSyncNames));
                allNames.Remove(All);
                allNames.Remove(Unknown);
                allNames.Remove(None);
                // Callers receive this list itself, not a copy, so changing it changes what every
                // later call and Parse see.
                _allInternalNames.AddRange(allNames);
            }

            return _allInternalNames;
        }

        /// <summary>
        /// Returns the same help text as GetPossibleValues, not a list.
        /// </summary>
        public static string GetAll()
        {
            return GetPossibleValues();
        }
    }
}
