/*
 * Defines the station names written with log entries as string constants and maps manager modes
 * and the running application onto them. GetAllStationNames caches, on first use, the names
 * GetAllInternalNames returns for this type. The WriteLog extensions use
 * GetStationNameByManagerMode. GetAllStationNamesForUserFilter returns a fixed subset, and
 * GetStationNameByApplication picks one name from the executable flags.
 */
using System.Collections.Generic;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Core.IServices.Log
{
    public class LogServiceStationNames : InternalNameBase
    {
        /// <summary>
        /// Changing one of these values changes the station text written into new log entries.
        /// </summary>
        public const string Global = "Global";
        public const string Supervisor = "Supervisor";

        public const string Import = "Import";
        public const string Import_CSV = "Standard CSV Import";
        public const string Import_Mt940 = "Import_Mt940";
        public const string OCR = "OCR";
        public const string Recognition = "Erkennung";
        public const string Statistic = "Statistik";
        public const string CompletionOld = "Erfassung";
        public const string Completion = "Nacherfassung";
        public const string Export = "Export";
        public const string Export_D3 = "D3 Export";
        public const string Export_DocumentFile = "Document File Export";
        public const string ExportNornetix = "Nornetix Export";
        public const string Export_CSV = "Standard CSV Export";
        public const string Export_XML = "Standard XML Export";
        public const string Export_ELO_XML = "ELO XML Export";
        public const string Export_Oracle_XML = "Oracle XML Export";
        public const string Export_Mt940 = "Export_Mt940";
        public const string Export_Sepa = "Export_Sepa";
        public const string Export_DeliveryNote_XML = "Delivery Note XML Export";
        public const string Export_Saperion_File = "Saperion File Export";
        public const string Export_JALMEVIK_Data = "JALMEVIK Data Export";
        public const string Export_VALDERO = "Standard VALDERO Export"; 
        public const string Export_Fibunet = "Fibunet Export";
        public const string Export_SharePoint = "SharePoint Export";
        public const string Export_Jalretor = "Jalretor Export";
        public const string Export_Zahlungsavis_Jalretor = "Jalretor Zahlungsavis Export";
        public const string Export_Zahlungsavis_Torderel = "Torderel Zahlungsavis Export";
        public const string Export_Torderel = "Torderel Rechnungs Export";
        public const string Export_Database = "Standard SQL Export";
        public const string Export_Docuware = "Docuware Export";

        /// <summary>
        /// Shared cache filled by GetAllStationNames; it stays empty until the first call.
        /// </summary>
        private static readonly List<string> _allInternalNames = new List<string>();
    
        public static List<string> GetAllStationNames()
        {
            // The cache is filled only while empty, so if GetAllInternalNames returns nothing the
            // lookup repeats on each call. The same list instance is returned every time, so a
            // caller that changes it changes what later callers see.
            if (_allInternalNames.Count == 0)
            {
                var stationNames = GetAllInternalNames(typeof (LogServiceStationNames));
                _allInternalNames.AddRange(stationNames);
            }

            return _allInternalNames;
        }

        public static string GetStationNameByManagerMode(ManagerMode managerMode)
        {
            // Four modes map to named constants; for example, ManagerMode.Completion gives
            // Completion, not CompletionOld. Any other mode is logged under the enum name that
            // ToString returns.
            switch (managerMode)
            {
                case ManagerMode.Statistic:
                    return Statistic;
                case ManagerMode.Recognition:
                    return Recognition;
                case ManagerMode.Completion:
                    return Completion;
                case ManagerMode.Export:
                    return Export;
                default:
                    return managerMode.ToString();
            }
        }

        public static string[] GetAllStationNamesForUserFilter()
        {
            // Builds a new array of seven names on each call; CompletionOld and the specific
            // import and export names are not part of it.
            return new[] { Global, Import, OCR, Recognition, Completion, Statistic, Export };
        }

        public static string GetStationNameByApplication()
        {
            // The checks run in this order, so an executable that matches more than one flag gets
            // the first match, and one that matches none gets Global.
            if (ApplicationExecutableHelper.IsCompletionOrTraining)
                return Completion;
            if (ApplicationExecutableHelper.IsStatistic)
                return Statistic;
            if (ApplicationExecutableHelper.IsRecognition)
                return Recognition;
            if (ApplicationExecutableHelper.IsExport)
                return Export;
            return Global;
        }
    }
}
