/*
 * Computes recognition-rate statistics for line-item tables and returns them as StatisticRowItem
 * lists. There are three entry points: one reads archive ids from a database and runs a
 * LineItemQsManager for each id; one compares one reference table against one recognized table;
 * one converts a single table's cells directly, with no QS run. Both QS paths build the manager
 * through CreateItemQsManager, which sets a static source type and picks the matching config and
 * database connection. They then hand the manager's column results to StatisticRowItemConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.LineItemQs.Manager;
using valreza.QualityAssurance.LineItems.Manager;
using valreza.QualityAssurance.Tools;

namespace valreza.QualityAssurance.RecognitionRate
{
    public class LineItemRecRateAnalyzer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemRecRateAnalyzer));

        /// <summary>
        /// Runs the QS for a single archive id on tables supplied by the caller, and returns a
        /// one-entry dictionary keyed by the reference table's name.
        /// </summary>
        private Dictionary<string, LineItemQsManager> Analyze(string archiveId, LineItemDataTable dataTableFromComp, LineItemDataTable dataTableFromRec)
        {
            // No table creator is passed because both tables arrive as arguments instead of being
            // built from a source.
            var lineItemQsManager = CreateItemQsManager(null);
            lineItemQsManager.RunQsForArchiveId(archiveId, dataTableFromComp, dataTableFromRec);
            var analyzerResult = new Dictionary<string, LineItemQsManager> { { dataTableFromComp.TableName, lineItemQsManager } };

            return analyzerResult;
        }

        /// <summary>
        /// Runs the QS for every archive id read from the database at connectionString,
        /// accumulating into one manager, and returns that manager under a fixed key.
        /// </summary>
        public Dictionary<string, LineItemQsManager> Analyze(RecognitionSource recSource, String connectionString)
        {
            var tc = new TableCreator4LTV2();
            tc.RecognitionSource = recSource;
            // The manager is created before the factory is set up below, so inside
            // CreateItemQsManager its connection comes from any earlier setup of the factory, or
            // from the fallback connection.
            var lineItemQsManager = CreateItemQsManager(tc);

            IDBConnectionFactory db = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            db.Setup(connectionString);
            var archiveIds = MessageIdTool.GetMessageIdsFromLT(db, false);
            foreach (var archiveId in archiveIds)
            {
                _log.InfoFormat("Analysiere {0} für {1}", recSource, archiveId);
                // A true result from the QS run is logged as a dark process for that archive id;
                // the loop continues either way.
                if (lineItemQsManager.RunQsForArchiveId(archiveId))
                {
                    _log.InfoFormat("ArchiveId {0} and Source: {1} is an DarkProcess", archiveId, recSource);
                }
            }

            var analyzerResult = new Dictionary<string, LineItemQsManager> { { "Invoice Line Items", lineItemQsManager } };
            return analyzerResult;
        }

        /// <summary>
        /// Static and shared by all instances: every call to CreateItemQsManager overwrites it.
        /// </summary>
        private static SourceType _sourceType;

        private static LineItemQsManager CreateItemQsManager(ITableCreator tableCreator)
        {
            var lineItemsQs = new LineItemQsManager();
            lineItemsQs.TableCreator = tableCreator;
            lineItemsQs.TableQs = new InvoiceTableQs();

            // With LearningTool set here, the config comes from CreateMaintenanceConfig and the
            // input directory and connection come from the LearningTool branch further down.
            _sourceType = SourceType.LearningTool;
            if (_sourceType == SourceType.Glas)
            {
                lineItemsQs.CreateVMFConfig();
            }
            else if (_sourceType == SourceType.VMF)
            {
                lineItemsQs.CreateVMFConfig();
            }
            else if (_sourceType == SourceType.LearningTool)
            {
                lineItemsQs.CreateMaintenanceConfig();
            }

            lineItemsQs.LineItemConfig.Active = true;
            lineItemsQs.LineItemConfig.IgnoreNotExistingTables = false;

            if (_sourceType == SourceType.Glas)
            {
                lineItemsQs.LineItemConfig.InputDir = @"E:\Projekte\QM\Glas\Goldenfile_Minitest\ErkannteUndErfassteDatenProduktion";
                lineItemsQs.LineItemConfig.Connection = new DBConnection
                {
                    Catalog = "Glas_Goldenfile",
                    IntegratedSecurity = true,
                    Provider = DatabaseProvider.SQLServer,
                    Server = "(local)\\VALREZA2"
                };
            }
            else if (_sourceType == SourceType.VMF)
            {
                lineItemsQs.LineItemConfig.InputDir = @"C:\_Transfer\CE\Quoten\VMF_Belege\TMPv5";
                lineItemsQs.LineItemConfig.Connection = new DBConnection
                {
                    Catalog =  "live_de_QsRecognitionVMF",
                    IntegratedSecurity = true,
                    Provider = DatabaseProvider.SQLServer,
                    Server = "(local)"
                };
            }
            else if (_sourceType == SourceType.LearningTool)
            {
                lineItemsQs.LineItemConfig.InputDir = @"C:\";
                // Reuses the connection last set up on the kernel's IDBConnectionFactory when the
                // factory is bound and set up; otherwise a local default connection is built.
                if (IoC_Kernel.Kernel.Instance.GetBindings(typeof(IDBConnectionFactory)).Any() && IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().IsSetup)
                {
                    lineItemsQs.LineItemConfig.Connection = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().LastSetupDbConnection;
                }
                else
                {
                    lineItemsQs.LineItemConfig.Connection = new DBConnection()
                    {
                        Catalog = "FlottenDemo",
                        IntegratedSecurity = true,
                        Provider = DatabaseProvider.SQLServer,
                        Server = "(local)\\VALREZA2012"
                    };
                }
            }

            return lineItemsQs;
        }

        enum SourceType
        {
            Glas,
            VMF,
            LearningTool
        }

        /// <summary>
        /// Runs the database-wide analysis and converts the accumulated column results of its
        /// single manager into line-item rows.
        /// </summary>
        public ICollection<StatisticRowItem> Run(RecognitionSource recognitionSource, String connectionString)
        {
            Dictionary<string, LineItemQsManager> statisticDict = Analyze(recognitionSource, connectionString);
            // Analyze returns exactly one entry, so FirstOrDefault yields that manager and the key
            // plays no part.
            LineItemQsManager lineItemQsManager = statisticDict.Values.FirstOrDefault();

            var statisticRowItemConverter = new StatisticRowItemConverter();
            return statisticRowItemConverter.Convert(lineItemQsManager.QsResult.ColumnResults);
        }

        public ICollection<StatisticRowItem> Run(string archiveId, LineItemDataTable dataTableFromComp, LineItemDataTable dataTableFromRec)
        {
            Dictionary<string, LineItemQsManager> statisticDict = Analyze(archiveId, dataTableFromComp, dataTableFromRec);
            LineItemQsManager lineItemQsManager = statisticDict.Values.FirstOrDefault();

            var statisticRowItemConverter = new StatisticRowItemConverter();
            return statisticRowItemConverter.Convert(lineItemQsManager.QsResult.ColumnResults);
        }

        /// <summary>
        /// Converts each cell's RecognitionResult on its own, without a QS comparison. Each row's
        /// match flag therefore comes from that result's RecognitionEqualsCompletion, and its file
        /// name is left empty.
        /// </summary>
        public ICollection<StatisticRowItem> Run(string archiveId, LineItemDataTable lineItemDataTable)
        {
            var statisticRowItemConverter = new StatisticRowItemConverter();
            List<StatisticRowItem> statisticRowItems = new List<StatisticRowItem>();

            foreach (LineItemDataRow dataRow in lineItemDataTable.Rows)
            {
                foreach (LineItemDataCell cell in dataRow)
                {
                    StatisticRowItem statisticRowItem =
                        statisticRowItemConverter.Convert(cell.RecognitionResult, String.Empty);

                    // ArchiveId is replaced with the caller's id, and Type is set to LineItem
                    // because the single-result Convert does not set it.
                    statisticRowItem.ArchiveId = archiveId;
                    statisticRowItem.Type = StatisticRowItem.ItemType.LineItem;

                    statisticRowItems.Add(statisticRowItem);
                }
            }

            return statisticRowItems;
        }
    }
}
