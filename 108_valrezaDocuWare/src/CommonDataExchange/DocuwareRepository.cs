/*
 * Serves one DocuWare-derived table to the import pipeline. GetData acts only when the requested
 * source name equals the profile's configured target name, which defaults to
 * "FIRMAORGANISATIONSEBENE6". It then loads basket cabinets from all organizations, replaces each
 * row's org-unit-3 value through the value mapping service, and adds a target column that copies
 * Nummer. The result is cached in _cabinetDataTable, which GetKeysForClient reads, so both calls
 * must go to the same instance in that order. For any other source name, GetData returns null and
 * GetKeysForClient returns an empty list.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.DocuWare.Tools;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using DocuWare.Platform.ServerClient;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.DocuWare.CommonDataExchange
{
    public class DocuwareRepository : RemoteCsvRepository, IRemoteObjectRepository
    {
        public string SourcePostfix { get; set; }
        public bool EnableDifferenceSync { get; set; }

        /// <summary>
        /// Replaced on every matching GetData call; GetKeysForClient throws while it is still null.
        /// </summary>
        private DataTable _cabinetDataTable;
        private readonly Profile _profile;

        public DocuwareRepository(Profile profile)
        {
            // Every connection setting and the target name are read from this profile on each
            // call, not when the object is built.
            if (profile == null)
                throw new ArgumentNullException("profile");

            _profile = profile;
        }

        /// <summary>
        /// Builds a new connection from the profile settings on each call, using the default
        /// connection method; ServiceConnectionFactory.Connect throws when any of the three values
        /// is empty.
        /// </summary>
        private ServiceConnection CreateServiceConnection()
        {
            var docuwareUri = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_uri);
            var docuwareUserName = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_userName);
            var docuwarePassword = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_password);
            ServiceConnection serviceConnection = ServiceConnectionFactory.Connect(docuwareUri, docuwareUserName, docuwarePassword);

            return serviceConnection;
        }


        public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal)
        {
            DateTime? fake = null;
            // Passes a throwaway null for the ref parameter; the longer overload never assigns it,
            // so it comes back null.
            return GetData(sourceName, clientExternalNumber, dateTimeFromLastRun, isGlobal, ref fake);
        }

        public DataTable GetData(string sourceName, string clientExternalNumber, DateTime dateTimeFromLastRun, bool isGlobal, ref DateTime? lastChangeOnValueInDataSource)
        {
            var fileCabinetTargetName = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Docuware_FileCabinetTargetName, "FIRMAORGANISATIONSEBENE6");//Ziele die Firma Organisationseinheit 2/3/4 ab um den Filecabinet Namen 
            if (sourceName == fileCabinetTargetName)
            {
                //Der Client pulled die Druckertabelle (Firma Oraganisationseinheit x)
                //Extern ist z.B. In,Out,Print so uns sonst nichts anderes festgelegt wurde

                _cabinetDataTable = LoadFileCabinetsTable(sourceName);

                //Der Wertfür die Firma Oranisationseinheite X ist in valueList listRow.Value anzugeben
                var addTargetColumnName = GetTargetColumnNameForFileCabinet(fileCabinetTargetName);

                // The new column starts as DBNull in every row and is filled from Nummer in the
                // loop below.
                _cabinetDataTable.Columns.Add(addTargetColumnName); //neue Colum hinzufügen mit gewuenschten Feldnamen



                var valueMappingService = IoC_Kernel.Kernel.Instance.Get<IValueMappingService>();
                // For the default target, the mapping context is
                // "DocuWare_FIRMAORGANISATIONSEBENE6"; all tables for it are fetched once and
                // reused for every row.
                var mappingName = "DocuWare_" + fileCabinetTargetName;
                var allMappingTables = valueMappingService.GetAllForContext(mappingName);

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    // Runs only while a debugger is attached, and the printed text is kept only in
                    // this local.
                    var msg = DataTablePrinter.Print(_cabinetDataTable);
                }

                // The table must contain the columns "Firma Organisationseinheit 3",
                // "Beschriftung" and "Nummer"; the indexer throws for a missing column name.
                foreach (DataRow row in _cabinetDataTable.Rows)
                {
                    //Wenn die Organisationseinheit 3 leer ist, wird der Wert in Beschriftung gesucht
                    var nameToSearch = row["Firma Organisationseinheit 3"]?.ToString() ?? "";
                    // Whitespace-only values also fall back to Beschriftung; a DBNull cell becomes
                    // "" through ToString and takes the same path.
                    if (string.IsNullOrWhiteSpace(nameToSearch))
                    {
                        nameToSearch = row["Beschriftung"]?.ToString() ?? "";
                    }
                    var mappedValue = valueMappingService.GetMappedValue(allMappingTables, mappingName, nameToSearch);
                    // Overwrites the original name with the mapped value, so the lookup key is no
                    // longer in the table afterwards.
                    row["Firma Organisationseinheit 3"] = mappedValue;
                    row[addTargetColumnName] = row["Nummer"];

                }
                return _cabinetDataTable;
            }

            // Non-matching source names get null, not an empty table.
            return null;
        }

        private static string GetTargetColumnNameForFileCabinet(string targetOeLevelName)
        {
            // Only the last character is used, so "...12" gives level 2; a name ending in a
            // non-digit, or an empty name, makes int.Parse throw FormatException.
            var nummer = int.Parse(targetOeLevelName.LastOrDefault().ToString() ?? "");
            var columnNameArray = TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(nummer);
            // First throws InvalidOperationException if no column names exist for that level.
            var firstEntryColumnName = columnNameArray.First();
            return firstEntryColumnName;

        }


        private DataTable LoadFileCabinetsTable(string sourceName)//THIS IS the KTable to pull " Abgang | Druckertabelle", //for the Firmen OrganisationsliStufe 6
        {
            // Opens a new connection per call, collects every organization, and keeps only basket
            // cabinets.
            var connection = CreateServiceConnection();
            OrganizationsHandler organizationsHandler = new OrganizationsHandler(connection);
            List<Organization> organizations = organizationsHandler.GetOrganizationsAll();
            FileCabinetHandler filecabinetHandler = new FileCabinetHandler(organizations);
            var cabinetDataTable = filecabinetHandler.GetFileCabinetsDataTable(sourceName, FileCabinetHandler.CabinetType.BasketOnly);
            return cabinetDataTable;
        }


        private DataTable LoadDepartmentTable()//THIS IS the KTable to pull "Abteilung", //for the Firmen OrganisationsliStufe 3
        {
            //Load complete Organizational terms 
            var isDepartmentTable = "Abteilung";
            // Rows come from every cabinet of every organization, because CabinetType.All disables
            // the filter in GetValuesDataTable.
            var connection = CreateServiceConnection();
            var organizationsHandler = new OrganizationsHandler(connection);
            List<Organization> organizations = organizationsHandler.GetOrganizationsAll();
            var m_StampFormFieldDataHandler = new StampFormFieldDataHandler(organizations);
            var cabinetDataTable = m_StampFormFieldDataHandler.GetValuesDataTable("TODO", isDepartmentTable, FileCabinetHandler.CabinetType.All);
            return cabinetDataTable;
        }




        public List<string> GetKeysForClient(string sourceName, string clientExternalNumber, bool isGlobal, params string[] keyColumnNames)
        {
            var result = new List<string>();
            var fileCabinetTargetName = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Docuware_FileCabinetTargetName, "FIRMAORGANISATIONSEBENE6");
            // The name is compared with the configured target name, as in GetData.
            // GetData must have filled _cabinetDataTable first, or this throws.
            if (sourceName == fileCabinetTargetName)
            {
                if (this._cabinetDataTable == null)
                {
                    throw new Exception("GetData muss vorher aufgerufen werden oder konnte keine Datatable erstellen");
                }
                // Keys follow the cached row order and keep duplicates; Nummer is not changed by
                // GetData, and DBNull cells give "".
                foreach (DataRow row in this._cabinetDataTable.Rows)
                {
                    var key = row["Nummer"]?.ToString() ?? "";
                    result.Add(key);
                }
            }
            return result;
        }

        private  bool IsDepartmentGlobal(string departmentName)
        {
            // The setting is split on ',' or ';' with empty parts dropped and then matched
            // exactly: for "A; B", "A" matches but "B" does not, because the second part is " B".
            var val = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_global_departments);
            var arr = new[] { ",", ";" };
            var splitList = val.Split(arr, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var s in splitList)
            {
                if (s == departmentName)
                    return true;
            }
            return false;
        }
    }
}
