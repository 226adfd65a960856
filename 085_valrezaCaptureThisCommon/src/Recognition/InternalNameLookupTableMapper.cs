/*
 * Lists the internal names of lookup tables and answers two questions about a given table: whether
 * it must be switched on by a task, and whether it is project specific. The name list comes from
 * the base-class lookup on the first call and is kept in a static list afterwards.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    using System.Collections.Generic;

    /// <summary>
    /// Interner Name von Lookuptabellen (cpt_lookup_table.sys_name).
    /// </summary>
    public class InternalNameLookupTableMapper : InternalNameBase
    {
        public static string NULL = "";

        public const string Sender = "Sender";
        public const string Receiver = "Receiver";
        public const string Doctype = "Doctype";
        public const string TableAndLineCategories = "TableAndLineCategories";
        public const string FormalCheck = "FormalCheck";
        public const string FactualCheck = "FactualCheck";
        public const string Accounting = "Accounting";
        public const string ApprovalWorkflow = "ApprovalWorkflow";
        public const string UserAssignment = "UserAssignment";
        public const string BankData = "BankData";
        public const string ControlledPrice = "ControlledPrice";
        public const string AmountSplitting = "AmountSplitting";
        public const string Export = "Export";
        public const string DarkProcessing = "DarkProcessing";
        public const string ProjectSpecific1 = "ProjectSpecific";
        public const string ProjectSpecific2 = "ProjectSpecific2";
        public const string ProjectSpecific3 = "ProjectSpecific3";

        // Zur Performancesteigerung
        static readonly List<string> _allInternalNames = new List<string>();

        // NutzungsKlassen auslesen
        public static List<string> GetAllInternalNames ()
        {
            // Filled only while empty; later calls return the same list instance.
            if (_allInternalNames.Count == 0)
            {
                // Falls noch nicht befüllt
                var allInternalsOfType = GetAllInternalNames(typeof (InternalNameLookupTableMapper));
                _allInternalNames.AddRange(allInternalsOfType);
            }

            return _allInternalNames;
        }

        /// <summary>
        /// Returns true for exactly six tables: FormalCheck, FactualCheck, AmountSplitting,
        /// Accounting, Export and ApprovalWorkflow. UserAssignment and every other name, null
        /// included, give false.
        /// </summary>
        public static bool MustEnabledByTask (string internalNameOfLookupTable)
        {
            // Benutzerzuweisung nicht per Task
            if (internalNameOfLookupTable == UserAssignment)
                return false;

            // Alle Fall-Tabellen per Task aktivieren
            else if (
                internalNameOfLookupTable == FormalCheck ||
                internalNameOfLookupTable == FactualCheck ||
                internalNameOfLookupTable == AmountSplitting ||
                internalNameOfLookupTable == Accounting ||
                internalNameOfLookupTable == Export ||
                internalNameOfLookupTable == ApprovalWorkflow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses a prefix test against the value "ProjectSpecific", which is also the start of
        /// "ProjectSpecific2" and "ProjectSpecific3". All three constants therefore return true, as
        /// does any other name beginning that way, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsProjectSpecific(string internalNameOfLookupTable)
        {
            return internalNameOfLookupTable.StartsWith(ProjectSpecific1);
        }
    }
}
