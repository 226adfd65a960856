/*
 * Writes a self-contained HTML page from system and database facts. Create appends a header with
 * the embedded stylesheet, then one titled table per section that the config turns on. Each
 * section's data is fetched through the IoC kernel or read from the environment, then turned into
 * a DataTable. Finally the page is written to a file and stored as an app setting when asked. All
 * sections pass through AppendTable, which encodes every text it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Ninject;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Tasks;
using valreza.SystemReport.Domain;
using valreza.SystemReport.Properties;

namespace valreza.SystemReport.Services
{
    /// <summary>
    /// Builds the HTML system report from the sections that the config selects, writes it to the config's file
    /// and, if asked, saves it in the app settings, where the admin tab shows it again.
    /// </summary>
    public class HtmlSystemReportFactory
    {
        /// <summary>
        /// The app setting under which the last report is kept.
        /// </summary>
        public const string AppSettingKey = "_HtmlSystemReport_";

        /// <summary>
        /// Documents, movement data and top senders cover this many days back.
        /// </summary>
        private const int DaysToAnalyze = 30;

        /// <summary>
        /// Holds the page of the running Create; Create clears it first, so one instance can build
        /// reports one after another but not two at once.
        /// </summary>
        private readonly StringBuilder _html = new StringBuilder();

        public string Create(HtmlSystemReportConfig config)
        {
            _html.Clear();
            // The stylesheet is embedded in the page, so the saved file needs no other files.
            _html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>System-Report</title><style>")
                .Append(Resources.StyleSheet)
                .Append("</style></head><body class=\"htmlreport\">");
            // The page is headed by its creation time, in day.month.year hour:minute form.
            _html.AppendFormat("<div class=\"hscore\">System-Report {0}</div>", Encode(DateTime.Now.ToString("dd.MM.yyyy HH:mm")));

            var kernel = IoC_Kernel.Kernel.Instance;
            // Midnight of the day thirty days before today, so the window covers the last 30 full
            // days plus today.
            var since = DateTime.Today.AddDays(-DaysToAnalyze);
            // Stays empty; the same list is handed to every statistic call that takes a client
            // list.
            var allClients = new List<int>();

            // Every section is optional, and the order of these checks is the order of the tables
            // in the page.
            if (config.AnalyzeSystem) AppendTable("Systemdaten", SystemData());
            if (config.AnalyzeLicense)
                AppendTable("Lizenzstatus", Table(kernel.Get<ILicensingService>().GetAllFeatureData(), "Feature", "Active", "ActivationDate", "ExpirationDate"));
            if (config.AnalyzeDatabase) AppendTable("Datenbank", kernel.Get<IDatabaseSizeService>().GetContentOfTable());
            if (config.AnalyzeProcessAndServices) AppendTable("Dienste und Prozesse", Processes());
            if (config.AnalyzeVersions) AppendTable("Versionen", Versions());
            if (config.AnalyzeTasks) AppendTable("Aufgaben", Table(kernel.Get<ITaskService>().GetAll(), "Id", "Name", "Intervall", "MaxDelay"));
            if (config.AnalyzeModules)
                AppendTable("Stationen und Module", Table(kernel.Get<IAssemblyService>().GetAllAssemblyObjects(), "Id", "Name", "FullName"));
            if (config.AnalyzeUsers)
            {
                AppendTable("Benutzer", Table(kernel.Get<IUserLoginService>().GetAllUsers(), "Id", "Name", "WindowsAccount", "IsActive", "IsDeleted", "HasAdminPermissions"));
                AppendTable("Benutzergruppen", Table(kernel.Get<IGroupLoginService>().GetAllGroups(), "Id", "Name", "Description"));
            }
            if (config.AnalyzeLookupRules)
                AppendTable("Wenn-Dann-Regeln", Table(kernel.Get<ILookupRuleService>().GetAllRules().ToList(), "Id", "Name", "Prio", "MatchCounter"));
            if (config.AnalyzeDoctypesFieldsAndTables)
                AppendTable("Dokumenttypen", Table(kernel.Get<IDoctypeService>().GetDoctypes(), "Id", "Name", "InternalName", "StandardDoctype"));
            if (config.AnalyzeProfile)
                AppendTable("Profile", Table(kernel.Get<IProfileService>().GetAllActiveProfiles(), "Id", "Name", "DisplayName", "IsActive", "StoreOcrFiles"));

            // Resolved only when a section that uses it is on; otherwise it stays null, and no
            // branch reads it.
            var statisticService = config.AnalyzeDocuments || config.AnalyzeTrainingRules || config.AnalyzeMovementdata ? kernel.Get<IStatisticService>() : null;
            if (config.AnalyzeDocuments)
            {
                AppendTable("Dokumente je Mandant", statisticService.GetDocumentsPerClient(since));
                AppendTable("Dokumente je Dokumenttyp", statisticService.GetDocumentPerDoctype(since));
                // The top-sender query takes the day count rather than the start date.
                AppendTable("Top-Absender", new TopSenderAnalyser().Analyze(false, statisticService.GetTopSendersPerClient(false, DaysToAnalyze)));
            }
            if (config.AnalyzeTrainingRules)
            {
                AppendTable("Trainierte Regeln", statisticService.GetNumberOfTotalTrainedRulesGrouped(allClients));
                AppendTable("Trainierte Felder", statisticService.GetNumberOfTrainedRulesFields(allClients));
            }
            // Clients and the supplier count are listed without the time window.
            if (config.AnalyzeMasterdata)
            {
                AppendTable("Mandanten", Table(kernel.Get<IClientService>().GetClients(), "Id", "ExternalNumber", "Name"));
                // A single row holding the number of suppliers that the call returns.
                AppendTable("Absender", Count("Absender", kernel.Get<ISupplierService>().GetSuppliers(true, false).Count));
            }
            if (config.AnalyzeMovementdata)
            {
                AppendTable("Dunkelverarbeitung", statisticService.GetDarkProcessingQuote(allClients, since));
                AppendTable("Exportquellen", statisticService.GetExportSourcesByDate(allClients, since));
            }
            if (config.AnalyzeDuplicateCheck)
                AppendTable("Duplikatseinstellungen", Table(kernel.Get<IDuplicateRecordService>().ServiceGetDuplicateSelectStyles()));

            _html.Append("</body></html>");
            string html = _html.ToString();

            // Without a file name, the report is only returned or saved.
            if (!string.IsNullOrEmpty(config.FileName))
            {
                File.WriteAllText(config.FileName, html, Encoding.UTF8);
            }

            if (config.SaveToAppSettings)
            {
                // Each save overwrites the report kept under the same key, so only the last one
                // stays.
                kernel.Get<IAppSettingsService>().InsertOrUpdate(new AppSetting(AppSettingKey, html));
            }

            // The same string is returned whether or not it was written or saved.
            return html;
        }

        private static DataTable Table<T>(IList<T> values, params string[] properties)
        {
            return new ObjectToDataTableWriter().WriteToDataTable(values, properties);
        }

        private static DataTable NameValueTable()
        {
            // Both columns are of type string, so numbers added to them are stored as text.
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Wert");
            return table;
        }

        private static DataTable Count(string name, int count)
        {
            var table = NameValueTable();
            table.Rows.Add(name, count);
            return table;
        }

        private static DataTable SystemData()
        {
            var table = NameValueTable();
            table.Rows.Add("Rechner", Environment.MachineName);
            table.Rows.Add("Betriebssystem", Environment.OSVersion.ToString());
            table.Rows.Add("64-Bit", Environment.Is64BitOperatingSystem);
            table.Rows.Add("Prozessoren", Environment.ProcessorCount);
            table.Rows.Add("Laufzeit", Environment.Version.ToString());
            table.Rows.Add("Benutzer", Environment.UserName);
            // The byte count is divided by 1048576 with integer division, so 157286400 bytes show
            // as 150.
            table.Rows.Add("Arbeitsspeicher des Prozesses (MB)", Environment.WorkingSet / (1024 * 1024));
            table.Rows.Add("Programmverzeichnis", AppDomain.CurrentDomain.BaseDirectory);
            return table;
        }

        /// <summary>
        /// The running processes of the product.
        /// </summary>
        private static DataTable Processes()
        {
            var table = new DataTable();
            table.Columns.Add("Prozess");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Arbeitsspeicher (MB)", typeof(long));
            // The current process is listed even when its name lacks the product prefix.
            int currentId = Process.GetCurrentProcess().Id;
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    // Matching ignores case, so a process whose name contains the prefix in any
                    // casing is listed.
                    if (process.Id == currentId || process.ProcessName.IndexOf("valreza", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // WorkingSet64 is in bytes; integer division shows whole megabytes.
                        table.Rows.Add(process.ProcessName, process.Id, process.WorkingSet64 / (1024 * 1024));
                    }
                }
                catch (InvalidOperationException)
                {
                    // the process has ended since the list was taken
                }
            }
            return table;
        }

        /// <summary>
        /// The product's assemblies that are loaded, with their versions.
        /// </summary>
        private static DataTable Versions()
        {
            var table = new DataTable();
            table.Columns.Add("Assembly");
            table.Columns.Add("Version");
            // Only assemblies loaded into this app domain appear, filtered by name prefix ignoring
            // case and sorted by name.
            foreach (var name in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName()).Where(n => n.Name.StartsWith("valreza", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n.Name))
            {
                table.Rows.Add(name.Name, name.Version.ToString());
            }
            return table;
        }

        private void AppendTable(string title, DataTable table)
        {
            // Each section is a title bar followed by a table whose header row comes from the
            // table's columns.
            _html.AppendFormat("<div class=\"hbar\">{0}</div><table><tr>", Encode(title));
            foreach (DataColumn column in table.Columns)
            {
                // A column's caption is shown, or its name when the caption is empty.
                _html.AppendFormat("<th>{0}</th>", Encode(string.IsNullOrEmpty(column.Caption) ? column.ColumnName : column.Caption));
            }
            _html.Append("</tr>");
            foreach (DataRow row in table.Rows)
            {
                _html.Append("<tr>");
                foreach (var value in row.ItemArray)
                {
                    // Convert.ToString turns null and DBNull into empty strings, so empty values
                    // give empty cells.
                    _html.AppendFormat("<td>{0}</td>", Encode(Convert.ToString(value)));
                }
                _html.Append("</tr>");
            }
            _html.Append("</table>");
        }

        /// <summary>
        /// Escapes characters such as &lt;, &gt; and &amp; so that data cannot break the page's
        /// markup.
        /// </summary>
        private static string Encode(string text) => WebUtility.HtmlEncode(text);
    }
}
